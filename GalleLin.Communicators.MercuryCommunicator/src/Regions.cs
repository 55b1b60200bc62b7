/*
 * Loads every region at construction, building one Region per row, each with its own query by ID.
 * Find returns the region whose reader list contains a given reader in a given mode.
 */
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using DataProvider = GalleLin.DataProvider;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class Regions
    {
        private readonly MercuryMillenniumNet _sqlConn;

        public IEnumerable<Region> Fields { get => _listRegions; }
        public int Count { get => _listRegions.Count; }

        private List<Region> _listRegions = [];

        public Regions(MercuryMillenniumNet sqlConn)
        {
            _sqlConn = sqlConn;
            _Load();
        }

        /// <summary>
        /// Both the reader ID and the mode must match. The first region in load order wins, and
        /// null is returned when none matches.
        /// </summary>
        public Region Find(int readerID, AcrReaderType readerMode)
        {
            var result = _listRegions.Find(
                region =>
                {
                    Region.Reader[] arr = region.Readers;
                    foreach (var reader in arr)
                    {
                        if (reader.ReaderID == readerID && reader.Mode == readerMode)
                            return true;
                    }
                    return false;
                }
                );
            return result;
        }

        private void _Load()
        {
            foreach (var current in _sqlConn.MercuryRegions_GetList())
                _listRegions.Add(new Region(_sqlConn, current.ID));
        }
    }
}
