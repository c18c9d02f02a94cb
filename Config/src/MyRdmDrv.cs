/*
 * Holds per-device records and the UID ranges of a search. MyRdmDrv keeps a device's UID, readout
 * values and a sta bit set that setSta and clrSta change. MyScan keeps a list of MyScanNode
 * ranges. init seeds one waiting range, and getNext hands out the first waiting range and marks it
 * as in progress. updateSta records the result for that exact range and splits it into two waiting
 * halves when the result is SCAN_STA_MORE_ACK.
 */
using System.Collections.Generic;
using System;

namespace Config
{
    public class MyRdmDrv
    {
        public UInt32 sta;
        public UInt64 uid;
        public UInt32 address;
        public UInt32 footprint;
        public UInt32 nfwVer;
        public UInt32 modelType;
        public UInt32 productCategory;
        public UInt32 protocolVersion;
        public UInt32 subDeviceCount;
        public UInt32 personality;
        public UInt32 sensorCount;
        public string sfwVer;

        /// <summary>
        /// Fields not set here, such as modelType or sensorCount, start at 0.
        /// </summary>
        public MyRdmDrv(UInt64 uid, UInt32 sta)
        {
            this.sta = sta;
            this.uid = uid;
            this.address = 0x0;
            this.footprint = 0x0;
            this.nfwVer = 0x0;
            this.sfwVer = "";
        }
        public void setSta(UInt32 ista)
        {
            sta = sta | ista;
        }
        public void clrSta(UInt32 ista)
        {
            sta = sta & ~ista;
        }
        /// <summary>
        /// True only when every bit of ista is set, so a combined mask needs all of its bits.
        /// </summary>
        internal bool hasSta(DRV_STATE ista)
        {
            bool bRet = false;
            bRet = ((sta & (UInt32)ista) == (UInt32)ista);
            return bRet;
        }
    }
    public class MyScan
    {
        private List<MyScanNode> lsn = new List<MyScanNode>();
        public void init(UInt64 lb, UInt64 ub)
        {
            MyScanNode n1 = new MyScanNode(lb, ub, SCAN_STA.SCAN_STA_WAIT);

            lsn.Clear();
            lsn.Add(n1);
        }
        /// <summary>
        /// Nodes are searched in list order and split halves are appended at the end, so ranges are
        /// handed out in the order they were created. False means no node is waiting, and lb and ub
        /// are left unchanged.
        /// </summary>
        public bool getNext(ref UInt64 lb, ref UInt64 ub)
        {
            bool bRet = false;

            foreach (MyScanNode n in lsn)
            {
                bRet = n.hasSta(SCAN_STA.SCAN_STA_WAIT);
                if (bRet)
                {
                    lb = n.lower_bound;
                    ub = n.upper_bound;
                    n.sta = SCAN_STA.SCAN_STA_DOING;
                    break;
                }
            }

            return bRet;
        }
        /// <summary>
        /// Matches on both bounds; with no exact match it returns false and changes nothing.
        /// </summary>
        public bool updateSta(UInt64 lb, UInt64 ub, SCAN_STA sta)
        {
            bool bRet = false;
            MyScanNode n;
            UInt64 middle;

            foreach (MyScanNode node in lsn)
            {
                bRet = (node.lower_bound == lb && node.upper_bound == ub);
                if (bRet)
                {
                    node.sta = sta;
                    if (sta == SCAN_STA.SCAN_STA_MORE_ACK)
                    {
                        // Splits into two inclusive halves, for example 0..9 into 0..4 and 5..9.
                        middle = (lb + ub) / 2;
                        n = new MyScanNode(lb, middle, SCAN_STA.SCAN_STA_WAIT);
                        lsn.Add(n);
                        n = new MyScanNode(middle + 1, ub, SCAN_STA.SCAN_STA_WAIT);
                        lsn.Add(n);
                    } else if (sta == SCAN_STA.SCAN_STA_NONE_ACK)
                    {
                        node.sta |= SCAN_STA.SCAN_STA_DONE;
                    }
                    else if (sta == SCAN_STA.SCAN_STA_ONE_ACK)
                    {
                        // doing nothing

                    }
                    // Leaving the loop straight after lsn.Add stops the enumerator from moving on
                    // over a changed list, which would throw.
                    break;
                }
            }

            return bRet;
        }
    }
    public class MyScanNode
    {
        public UInt64 lower_bound;          // inclusive
        /// <summary>
        /// Also inclusive, since a split gives lb..middle and middle + 1..ub.
        /// </summary>
        public UInt64 upper_bound;
        public SCAN_STA sta;

        public MyScanNode(UInt64 lb, UInt64 ub, SCAN_STA sta)
        {
            this.lower_bound = lb;
            this.upper_bound = ub;
            this.sta = sta;
        }
        public void setSta(SCAN_STA sta)
        {
            this.sta = sta;
        }
        /// <summary>
        /// True when every bit of sta is present in this.sta.
        /// </summary>
        public bool hasSta(SCAN_STA sta)
        {
            bool bRet;
            bRet = ((this.sta & sta) == sta);
            return bRet;
        }
    }
}
