/*
 * Shares one boolean flag per url string between processes through a named memory-mapped file,
 * with access guarded by a named mutex built from the same string. The writer creates the map and
 * the mutex on first use. It keeps the map open in a static dictionary so the map outlives the
 * call. The reader only opens existing ones.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;

namespace BelreVex.Cfe.Common
{
    public class MemoryMappedFileManager
    {
        /// <summary>
        /// Holding each map here keeps the named mapping alive for other processes. Locking the
        /// dictionary guards writers running at the same time in this process.
        /// </summary>
        static readonly Dictionary<string, MemoryMappedFile> memory_map_files = new Dictionary<string, MemoryMappedFile>();

        public MemoryMappedFileManager()
        {

        }


        public static void writeBooleanValue(bool value, string url)
        {
            MemoryMappedFile memory_map_file;
            lock (memory_map_files)
            {
                if (!memory_map_files.TryGetValue(url, out memory_map_file))
                {
                    memory_map_file = MemoryMappedFile.CreateOrOpen("memory_mapped_file_" + url, 1);
                    memory_map_files[url] = memory_map_file;
                }
            }
            Mutex mutex;
            try
            {
                // Opening first, and creating only on failure, lets this process join a mutex
                // another process already made.
                mutex = Mutex.OpenExisting("mutex_" + url);
            }
            catch
            {
                bool createdMutex;
                mutex = new Mutex(false, "mutex_" + url, out createdMutex);
            }


            bool WriteMutex = mutex.WaitOne();
            using (MemoryMappedViewStream stream = memory_map_file.CreateViewStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(value ? 1 : 0);
            }
            mutex.ReleaseMutex();
        }

        public static bool readBooleanValue(string url)
        {
            bool val = false;
            try
            {
                using (MemoryMappedFile memory_map_file = MemoryMappedFile.OpenExisting("memory_mapped_file_" + url, MemoryMappedFileRights.Read))
                {
                    Mutex mutex = Mutex.OpenExisting("mutex_" + url);
                    bool ReadMutex = mutex.WaitOne();
                    using (MemoryMappedViewStream stream = memory_map_file.CreateViewStream(0, 0, MemoryMappedFileAccess.Read))
                    {
                        BinaryReader reader = new BinaryReader(stream);
                        // One byte is read at offset 0. BinaryWriter writes integers
                        // little-endian, so that byte is the written 1 or 0.
                        val = reader.ReadBoolean();
                    }
                    mutex.ReleaseMutex();
                }
            }
            catch (FileNotFoundException)
            {

            }
            return val;

        }
    }
}
