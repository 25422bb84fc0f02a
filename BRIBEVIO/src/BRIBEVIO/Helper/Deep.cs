using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;

namespace BRIBEVIO.Helper
{
    /// <summary class="Deep">
    /// A library containing several static methods to copy any serializable object in full length.
    /// </summary>
    public static class Deep
    {
        /// <summary>
        /// This methods tries to generate a copy of the original object. The copy process will be realized by serialization and deserialization into a MemoryStream.
        /// </summary>
        /// <param name="original">Object, which must be copied.</param>
        public static T Copy<T>(T original) where T : class
        {
            T obj = null;
            try
            {
                // Strings and primitives are returned as the same reference; only other types pass
                // through the shared serializer, and those must be marked serializable or the call
                // throws.
                if (Info.HasSimpleType(original))
                {
                    obj = original; // one can copy this object direct
                }

                else
                {
                    // One static MemoryStream and formatter are shared by every caller, so the
                    // whole write-then-read sequence must run under this lock or two copies would
                    // interleave in the same buffer.
                    lock (This)
                    {
                        // Rewinding before writing lets the shared stream be reused; bytes past
                        // the new content from an earlier, larger object may remain but are not
                        // read back.
                        Memory.Seek(0, SeekOrigin.Begin);
                        Serializer.Serialize(Memory, original);                      // save object into a MemoryStream object using the predefined serializer

                        // Capacity is set to the serialized length (for example 1200 bytes after
                        // an earlier 5000 byte copy), so the buffer shrinks back to the size of
                        // the last object.
                        Memory.Capacity = (int) Memory.Length;
                                                                                     // set length of the memory stream equal to the content length according to the former serialzation
                        Memory.Seek(0, SeekOrigin.Begin);

                        obj = (T) Serializer.Deserialize(Memory);                    // load object from a MemoryStream object using the predefined serializer
                    }
                }
            }

            catch (Exception exception)
            {
                // The frame describes this method, so the message names the Deep class and the
                // Copy method.
                MethodBase method = new StackFrame().GetMethod();

                // namespace and class
                string refClass = string.Format("{0}.{1}", method.DeclaringType.Namespace, method.DeclaringType.Name);

                // method
                string refMethod = string.Format("static {0}()", method.Name);

                LastErrorMessage = refClass + " : In '" + refMethod + "' exception is: " + exception.Message;
                LastException = exception;

                // throw the exception
                throw exception;
            }

            return obj;
        }

        /// <summary>
        /// Some special version of Copy<>() which copies a given Dictionary Pair by copying the content and not the container.
        /// </summary>
        /// <typeparam name="TKey">Any Type for Key. Type must be clonable, means inherited from ICloneable.</typeparam>
        /// <typeparam name="TValue">Any Type for Value. Type must be clonable, means inherited from ICloneable.</typeparam>
        /// <param name="source">Source Dictionary which must be cloned.</param>
        /// <returns></returns>
        public static Dictionary<TKey, TValue> Copy<TKey, TValue>(Dictionary<TKey, TValue> source) where TKey : ICloneable where TValue : ICloneable
        {
            // use underlying converter method
            return source.ToDictionary(i => (TKey)i.Key.Clone(), i => (TValue)i.Value.Clone());
        }

        /// <summary>
        /// Copies through XML serialization, using the runtime type of the original plus the extra
        /// known types, so derived members survive the round trip; original must not be null.
        /// </summary>
        public static T Copy<T>(T original, Type[] tpyPossibleTypes) where T : class
        {
            T obj = null;
            MemoryStream memory = null;

            try
            {
                XMLSerializer.saveToStream(memory = new MemoryStream(), original, original.GetType(), tpyPossibleTypes);
                // The stream is rewound after writing so the loader reads from the first byte.
                memory.Seek(0, SeekOrigin.Begin);
                obj = (T)XMLSerializer.loadFromStream(memory, original.GetType(), tpyPossibleTypes);
            }
            catch (Exception exception)
            {
                Debug.WriteLine(exception.ToString());
                throw exception;
            }
            finally
            {
                // release all allocated stuff
                if (memory != null)
                {
                    memory.Flush();
                    memory.Close();
                    memory.Dispose();
                }
            }

            return obj;
        }

        // get an instance of shared MemoryStream object for creating copies of any object
        private static readonly object This = new object();                          // This object will be used as Lock
        private static readonly MemoryStream Memory = new MemoryStream();
        private static readonly BinaryFormatter Serializer = new BinaryFormatter();
        
        /// <summary name="LastErrorMessage">Get the last error message.</summary>
        public static string LastErrorMessage { get; private set; } = default(string);

        /// <summary name="LastException">Raw last exception.</summary>
        public static Exception LastException { get; private set; } = default(Exception);
    }
}
