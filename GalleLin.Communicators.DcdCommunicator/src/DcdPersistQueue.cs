using System;
using System.Collections.Generic;
using System.IO;
using GalleLin.ServerCommon;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// A list that Serialize writes to &lt;name&gt;.bin beside the program, so what was left in it
    /// at a stop is read back, once, by the next start. Callers lock the queue around each use.
    /// </summary>
    internal class DcdPersistQueue<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly string filePath;

        public DcdPersistQueue(string name)
        {
            filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".bin");
            try
            {
                if (File.Exists(filePath))
                {
                    if (BinarySerializationHelper.ByteArrayToObject(File.ReadAllBytes(filePath)) is T[] saved)
                    {
                        items.AddRange(saved);
                    }
                    File.Delete(filePath);
                }
            }
            catch (Exception)
            {
                // A file that cannot be read is left as it is; the queue starts empty.
            }
        }

        public List<T> GetRange(Predicate<T> match)
        {
            return items.FindAll(match);
        }

        public void RemoveRange(Predicate<T> match)
        {
            items.RemoveAll(match);
        }

        public void AddRange(IEnumerable<T> range)
        {
            items.AddRange(range);
        }

        /// <summary>
        /// Writes the items now in the list; an empty list leaves no file.
        /// </summary>
        public void Serialize()
        {
            if (items.Count == 0)
            {
                File.Delete(filePath);
                return;
            }
            File.WriteAllBytes(filePath, BinarySerializationHelper.ObjectToByteArray(items.ToArray()));
        }
    }
}
