/*
 * Keeps instances of T that CustomClassesLoader builds from the names it yields for dirName. They
 * are held both in a map keyed by each instance's runtime full type name and in a list in load
 * order. setDirName has to come before loadAvailableClasses, since the loader is built from
 * dirName. createNew and cloneAvailableClasses build fresh instances instead of handing out the
 * stored ones.
 */
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
	public class CustomClasses<T> : ICustomClasses
	{
		private Dictionary<string, T> availableClassesMap = new Dictionary<string, T>();
		private List<T> availableClassesList = new List<T>();
		protected string dirName;
		public CustomClasses() {
			CustomClassesReg.add(this);
		}
		public List<T> getAvailableClasses() {
			return this.availableClassesList;
		}
		public void loadAvailableClasses() {
			try {
				this.availableClassesMap = new Dictionary<string, T>();
				// The list is cleared in place, so a list obtained earlier from
				// getAvailableClasses shows the reloaded contents, while the map becomes a new
				// object.
				this.availableClassesList.Clear();
				CustomClassesLoader customClassesLoader = new CustomClassesLoader(this.dirName);
				while (customClassesLoader.hasNext()) {
					string next = customClassesLoader.getNext();
					T t = (T)customClassesLoader.createInstance(next);
					if (t != null) {
						this.add(t);
					}
				}
			} catch (Exception ex) {
				string[] strArray = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				System.IO.File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", strArray);
			}
		}
		public void setDirName(string dirName) {
			this.dirName = dirName;
		}
		public bool checkClassExists(string className) {
			return this.availableClassesMap.ContainsKey(className);
		}
		public T findClassByName(string className) {
			if (!this.checkClassExists(className)) {
				throw new Exception("Class name " + className + " doest exists.");
			}
			return this.availableClassesMap[className];
		}
		public T createNew(string className) {
			CustomClassesLoader customClassesLoader = new CustomClassesLoader(this.dirName);
			return (T)customClassesLoader.createInstance(className);
		}
		protected void add(T instance) {
			// Dictionary.Add throws on a second instance of the same type, which ends the load in
			// the catch of loadAvailableClasses.
			this.availableClassesMap.Add(instance.GetType().FullName, instance);
			this.availableClassesList.Add(instance);
		}
		public void reload() {
			this.loadAvailableClasses();
		}
		public List<T> cloneAvailableClasses() {
			List<T> list = new List<T>();
			foreach (string current in this.availableClassesMap.Keys) {
				T obj = this.createNew(current);
				list.Add(obj);
			}
			return list;
		}
	}
}
