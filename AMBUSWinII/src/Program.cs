/*
 * Starts the Windows Forms application by hooking assembly resolution, setting rendering defaults,
 * tracing a start line and running the main form, with any exception that escapes shown in an
 * error box. The resolver answers failed loads only from assemblies already in the domain.
 * GetAssemblies walks the reference graph depth-first from the entry assembly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;

namespace AMBUSWinII {
	static class Program {
		/// <summary>
		/// ‰‚Ì‚­‚è‚Æ“ü‚è‚Ü‚·B
		/// </summary>
		[STAThread]
		static void Main() {
			try {
				// Registered before the form is created, so loads triggered while building it can
				// use the resolver.
				RegisterAssemblyResolver();
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				Trace.WriteLine(
					String.Format("Started AmbusWinII {0}, {1}, {2}\r\n\r\n",
					Application.ProductVersion, DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString()));
				Trace.Flush();
				
				Application.Run(new AMBUSWinII());
			} catch (Exception ex) {
				MessageBox.Show(ex.ToString(), AMBUSWinIILanguage.ResourceFormatter.CreateInstance().getString("error") + ":", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public static void RegisterAssemblyResolver() {
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
		}

		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
			var domain = (AppDomain)sender;
			foreach (var asm in domain.GetAssemblies()) {
				// Names must match exactly, so a request for another version gets null.
				if (asm.FullName == args.Name) {
					return asm;
				}
			}
			return null;
		}

		public static IEnumerable<Assembly> GetAssemblies() {
			var seenList = new List<string>();
			var stack = new Stack<Assembly>();

			stack.Push(Assembly.GetEntryAssembly());

			do {
				Assembly asm = stack.Pop();

				// Yielded before its references are loaded, so stopping the enumeration early
				// loads nothing further.
				yield return asm;

				foreach (var reference in asm.GetReferencedAssemblies()) {
					// Names are recorded when pushed, so each referenced assembly is loaded and
					// yielded once.
					if (!seenList.Contains(reference.FullName)) {
						stack.Push(Assembly.Load(reference));
						seenList.Add(reference.FullName);
					}
				}

			} while (stack.Count > 0);
		}

	}
}
