/*
 * Names one databank within a project, derives its folder and creates the DatabankRecords buffer
 * tied to it.
 */
using System;
using System.Threading;

namespace QuantAnalyzer.Stats {
	/// <summary>
	/// Each databank represents one profilating database.
	/// </summary>
	class Databank {

		public const String ACTION_RESULT_ADDED = "added";
		public const String ACTION_RESULT_REMOVED = "removed";
		public const String ACTION_CLEARED = "cleared";
		public const String ACTION_UPDATED = "updated";

		public const String defaultViewName = "Default";

		public const int TIMER_TICKS_FREQUENCY = 5000;

		private String name;
		private String projectName;
		private String databankFolder;

		private DatabankRecords databankRecords;
		private ReaderWriterLockSlim progressLock = new ReaderWriterLockSlim();

		public Databank(String projectName, String databankName, string databanksFilePath) {
			this.projectName = projectName;
			this.name = databankName;
			// Joined with a forward slash: path "data/dbs" and name "Results" give
			// "data/dbs/Results".
			this.databankFolder = databanksFilePath + "/" + name;
			// Each Databank owns one DatabankRecords, which keeps this object as its databank.
			this.databankRecords = new DatabankRecords(this);
		}

	}
	
}
