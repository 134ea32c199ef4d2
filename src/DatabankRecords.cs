using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace QuantAnalyzer.Stats {
	
	/// <summary>
	/// Only one instance per databank. This class is a buffer placed between the GUI and solutions.
	/// It solves concurrent access to resultsgroups from solutions and GUI
	/// </summary>
	class DatabankRecords {

		/// <summary>
		/// Size of the fixed pool of reusable change objects.
		/// </summary>
		private const int CHANGES_BUFFER_SIZE_INCREMENT = 1000;

		Databank databank;
		double[] databankFitness = new double[3];
		/// <summary>
		/// Filled up front so that entries can be reused through update rather than allocated.
		/// </summary>
		DatabankChange[] changes = new DatabankChange[CHANGES_BUFFER_SIZE_INCREMENT];
		object[] rowDataTemp = new Object[100];
		/// <summary>
		/// -1 means no change has been recorded yet.
		/// </summary>
		int changesLastIndex = -1;

		ReaderWriterLockSlim recordsLock = new ReaderWriterLockSlim();
		ReaderWriterLockSlim changesLock = new ReaderWriterLockSlim();

		//A Hashtable is a collection of key/value pairs that are organized based on the hash code of the key.
		//Each element is a key/value pair stored in a DictionaryEntry object.A key cannot be null, but a value can.
		//Key must be of the Object type. This approach ensures the fastest accessing of results through IDs.
		Hashtable indexes = new Hashtable();
		/// <summary>
		/// Guarded by recordsLock; indexes maps IDs to entries in this list.
		/// </summary>
		List<ResultsGroup> records = new List<ResultsGroup>();
		List<ResultsGroup> bestResults = new List<ResultsGroup>();

		public DatabankRecords(Databank db) {
			this.databank = db;
			for (int i = 0; i < databankFitness.Length; i++) {
				databankFitness[i] = 0;
			}
			for (int i = 0; i < changes.Length; i++) {
				changes[i] = new DatabankChange();
			}
			ChangesLastIndex = -1;
		}

		public int ChangesLastIndex {
			get { return changesLastIndex; }
			set { changesLastIndex = value; }
		}
	}
	
}
