/*
 * Holds one model record that travels either as JSON through its data members or as a
 * comma-separated line, which getstring writes in field order and parse reads back.
 */
using System;
using System.Runtime.Serialization;

namespace Config
{
	/*record of one driver model, downloaded or read from modelsList.data*/
	[DataContract]
	public class Models
	{
		[DataMember]
		public uint mid { get; set; }
		[DataMember]
		public string mname { get; set; }
		[DataMember]
		public string hwid { get; set; }
		[DataMember]
		public ulong jobs { get; set; }
		[DataMember]
		public uint iomax { get; set; }
		[DataMember]
		public uint uomax { get; set; }

		/// <summary>
		/// DataContractJsonSerializer does not run constructors, so a deserialized record keeps
		/// null strings until initPara is called.
		/// </summary>
		public Models()
		{
			initPara();
		}

		public void initPara()
		{
			mname = mname ?? "";
			hwid = hwid ?? "";
		}

		public bool check_jobs(ulong job)
		{
			// True only when every bit of job is set in jobs: jobs 0b0110 passes job 0b0010 but
			// fails 0b0011, and job 0 always passes.
			return ((jobs & job) == job);
		}

		internal string getstring()
		{
			return string.Format("{0},{1},{2},{3},{4},{5}", mid, mname, hwid, jobs, iomax, uomax);
		}

		internal string getMapStr()
		{
			return string.Format("{0},{1}", mid, mname);
		}

		internal bool parse(string[] array)
		{
			// Needs at least six fields and ignores extras. A parse failure partway leaves the
			// fields before it already overwritten.
			if (array.Length < 6)
				return false;
			try
			{
				mid = uint.Parse(array[0]);
				mname = array[1];
				hwid = array[2];
				jobs = ulong.Parse(array[3]);
				iomax = uint.Parse(array[4]);
				uomax = uint.Parse(array[5]);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
	}
}
