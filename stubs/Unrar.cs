// Stand-in for the wrapper around the RAR maker's unrar.dll, which can't be had here. It keeps
// only the members that Functions.ExtractFiles calls and hands the work to SharpCompress.
using System;
using System.Collections.Generic;
using SharpCompress.Archives;
using SharpCompress.Archives.Rar;
using SharpCompress.Common;

namespace DownSort
{
    public class Unrar : IDisposable
    {
        public enum OpenMode
        {
            Extract
        }

        RarArchive archive;
        IEnumerator<RarArchiveEntry> entries;

        public string DestinationPath { get; set; }

        /// <summary>
        /// Opens the archive. A first volume (.part01.rar, .part1.rar) brings in the rest of its
        /// set.
        /// </summary>
        public void Open(string path, OpenMode mode)
        {
            archive = RarArchive.Open(path);
            entries = archive.Entries.GetEnumerator();
        }

        /// <summary>
        /// Moves to the next entry and says whether there was one.
        /// </summary>
        public bool ReadHeader()
        {
            return entries.MoveNext();
        }

        /// <summary>
        /// Writes the current entry under DestinationPath.
        /// </summary>
        public void Extract()
        {
            entries.Current.WriteToDirectory(DestinationPath, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
        }

        public void Close()
        {
            if (archive != null)
                archive.Dispose();
            archive = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
