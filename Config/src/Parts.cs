/*
 * Login state that is saved either as JSON or as a comma-separated line guarded by an MD5.
 * getstring writes eleven fields: name, password hash, jobs, state, CPU key, uid, gapp, guser,
 * gurl, the MD5 of those nine, and the language flag. parse reads that line or a shorter older one
 * back and reports whether the recomputed MD5 matches. sta and jobs are bit masks tested with
 * check_state and check_jobs.
 */
using System;
using System.Runtime.Serialization;

namespace Config
{
	/*record login user*/
	[DataContract]
	public class Parts
	{
		[DataMember]
		public int tag {get;set;}
		[DataMember]
		public ulong jobs { get; set; }
		[DataMember]
		public uint sta { get; set; }

		[DataMember]
		public string pname { get; set; }
		[DataMember]
		public string ppw { get; set; }
		[DataMember]
		public string hkey { get; set; }

		[DataMember]
		public int uid { get; set; }

		[DataMember]
		public string gapp { get; set; }

		[DataMember]
		public string guser { get; set; }

		[DataMember]
		public string gurl { get; set; }

		[DataMember]
        public string gver { get; set; }
        [DataMember]
        public string slog { get; set; }

        /// <summary>
        /// Not data members, so Json leaves them out; bulang travels only in the string form.
        /// </summary>
        public bool bulang = false;
		public bool bnew = true;
        public Parts()
		{
			// Login treats state bit 8 as no saved login.
			sta = 8;
        }

		public Parts(uint sta,string hkey)
		{
			this.hkey = hkey;
			this.sta = sta;
		}

        public Parts(string pname,string ppw,string hkey)
        {
        	init(pname,ppw,hkey);     	
        }

        public void init(string pname, string ppw, string hkey)
        {
            tag = 4;
            this.pname = pname;
            this.ppw = ppw;
            this.hkey = hkey;
            //debug mode
            if (pname == "test" && ppw == MyUtil.getMD5("qwert"))
            {
                jobs = (1UL << 33) | (1UL << 34) | (1UL << 35);
                jobs |= (1UL << 42) | (1UL << 46) | (1UL << 49);
                return;
            }
            // Two fixed matches widen jobs; any other input gets only bit 57.
            if (hkey == "123456" && MyUtil.getCpuInfo() == "BFEBFBFF000206A7")
            {
                jobs = (1UL << 33) | (1UL << 34) | (1UL << 35);
                jobs |= (1UL << 42) | (1UL << 46) | (1UL << 49);
                jobs |= (1UL << 43) | (1UL << 57);
            }
            else
            {
                jobs = 1UL << 57;
                return;
            }
        }

        public bool check_state(uint sta)
		{
			// True when every bit of the mask is set: sta 10 passes masks 2 and 8 but fails 6;
			// mask 0 always passes.
			bool res = ((this.sta & sta) == sta);
			return res;
		}

		public bool check_jobs(ulong job)
		{
			bool res = ((jobs & job) == job);
			return res;
		}

        public string Json()
        {
            string res = MyJson.ObjectToJson(this);
            // Turns keys such as "<pname>k__BackingField" into "pname".
            res = res.Replace("\"<", "\"").Replace(">k__BackingField\"", "\"");      
            return res;
        }

		internal string getstring()
		{
            int ichin = bulang ? 1 : 0;
            string res = getstr(MyUtil.getCpuInfo());

            // Hash over the nine-field string, then the flag, giving eleven fields.
            res = res+","+MyUtil.getMD5(res);
            res = res + "," + ichin.ToString();
            return res;
		}

		private string getstr(string hkey1)
		{
            string res = string.Format("{0},{1},{2},{3}", pname, ppw, jobs, sta);
            // hkey1 lets getstring use the live CPU key while parse uses the stored one.
            res = res + "," + hkey1 + "," + uid.ToString() + "," + gapp + "," + guser + "," + gurl;
            return res;
		}
		internal bool parse(string[] array)
		{
			bool res = false;
			string md5 = "";
			// Fields are read by position; a non-numeric jobs, sta, uid or flag makes Parse throw.
			if (array.Length >= 5)
			{
				pname = array[0];
				ppw = array[1];
				jobs = ulong.Parse(array[2]);
				sta = uint.Parse(array[3]);
				hkey = array[4];
			}
            // tip: solve warning(old version not support parse )
            if (array.Length == 6)
            {
                // A six-field line carries the MD5 in field 5 and gets fixed defaults for the
                // fields it lacks.
                md5 = array[5];
                uid = 1;
                gapp = "win_zh_CN";
                guser = "BRIVOVIK_";
                gurl = "www.fentaria.example";
                
            }
            else if (array.Length > 6)
            {
                // From seven fields on, field 5 is uid instead.
                uid = int.Parse(array[5]);
            }
			if (array.Length >= 7)
			{
				gapp = array[6];
			}

			if (array.Length >= 8)
			{
				guser = array[7];
			}

			if (array.Length >= 9)
			{
				gurl = array[8];
			}
            
			if (array.Length >= 10)
			{
                md5 = array[9];
            }
            
			if (array.Length >= 11)
			{
				bulang = (int.Parse(array[10])==1);
            }
            string temp = getstr(hkey);
            // A line from getstring rebuilds the same nine fields, so its field 9 matches; editing
            // any of them makes this false.
            res = MyUtil.getMD5(temp).Equals(md5);
			return res;
		}
	}
}
