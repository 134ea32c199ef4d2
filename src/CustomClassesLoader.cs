/*
 * Finds class names by reflection over the assemblies loaded in the current AppDomain and creates
 * instances by name. CustomClassesLoader keeps one scan and steps through it with hasNext then
 * getNext. CustomClassesLoaderCache is a lazily built, lock-guarded process-wide list filtered by
 * name prefix, and CustomClassesReg collects ICustomClasses objects in a static list.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats {
	class CustomClassesReg {

		private static List<ICustomClasses> register = new List<ICustomClasses>();

		public static void add(ICustomClasses customClasses) {
			register.Add(customClasses);
		}

		public static void reloadAll() {
		}

	}

	public class CustomClassesLoader {

		private List<String> classes;
		private IEnumerator<String> iterator;

		public CustomClassesLoader(string dirName) {
			try {
				// Keeps public, concrete, top-level classes whose namespace equals dirName
				// exactly, so sub-namespaces are left out; names with '<' are skipped.
				IEnumerable<Type> types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => x.GetTypes())
					.Where(x => x.Namespace == dirName && !x.IsInterface && !x.IsAbstract && x.IsClass && !x.Name.Contains("<") && !x.FullName.Contains("+") && x.IsPublic);
				classes = types.Select(x => x.FullName).ToList();
				iterator = classes.GetEnumerator();
			} catch (Exception e) {
				throw e;
			}
		}

		public void searchForClasses() {
			try {
				IEnumerable<Type> types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => x.GetTypes())
					.Where(x => !x.IsInterface && !x.IsAbstract && x.IsClass && !x.Name.Contains("<") && !x.FullName.Contains("+") && x.IsPublic);
				classes = types.Select(x => x.FullName).ToList();
				iterator = classes.GetEnumerator();
			} catch (Exception e) {
				throw e;
			}
		}

		/// <summary>
		/// Each call advances one item, so call it once before each getNext; getNext before the
		/// first hasNext gives null.
		/// </summary>
		public bool hasNext() {
			return iterator.MoveNext();
		}

		public String getNext() {
			return iterator.Current;
		}

		public object createInstance(String className) {
			try {
				// Type.GetType finds only types in mscorlib or the calling assembly unless the
				// name is assembly-qualified, so the other loaded assemblies are asked next. Any
				// failure returns null.
				return Activator.CreateInstance(Type.GetType(className) ?? AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(className)).FirstOrDefault(x => x != null));
			} catch (Exception) {
				return null;
			}
		}

	}

	public class CustomClassesLoaderCache {
		static CustomClassesLoaderCache instance = null;

		private List<String> allClasses;
		public static readonly object synLock = new object();

		/// <summary>
		/// One lock guards creation, reads and reloads; reload runs inside it through the
		/// constructor, which works because C# locks are reentrant for the holding thread.
		/// </summary>
		public static CustomClassesLoaderCache getInstance() {
			lock (synLock) {
				if (instance == null) {
					instance = new CustomClassesLoaderCache();
				}
				return instance;
			}
		}

		private CustomClassesLoaderCache() {
			allClasses = new List<string>();
			this.reload();
		}

		public List<String> getClasses(String packageName) {
			lock (synLock) {
				List<string> classNames = new List<string>();
				for (int i = 0; i < allClasses.Count; i++) {
					string className = allClasses[i];
					// A prefix test, so package "A.B" also matches classes under "A.BC".
					if (className.StartsWith(packageName)) {
						classNames.Add(className);
					}
				}
				return classNames;
			}
		}

		/// <summary>
		/// Replaces the list under synLock, so getClasses never sees it half replaced.
		/// </summary>
		public void reload() {
			lock (synLock) {
				try {
					allClasses.Clear();
					// Unlike the loader's filter, this also keeps structs, enums, nested and
					// non-public types, as long as they are neither interfaces nor abstract.
					allClasses = AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => x.GetTypes()).Where(x => !x.IsInterface && !x.IsAbstract).Select(x => x.FullName).ToList();
				} catch	(Exception e) {
					throw new Exception("Exc.", e);
				}
			}
		}

	}
	
}
