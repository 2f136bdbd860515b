using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace AcObjectExtensions
{
    /// <summary>
    /// Blockreferenz mit ihrem Eigentümer, gelesen solange die Transaktion offen ist
    /// </summary>
    internal class OwnerByBlockreference
    {
        /// <summary>
        /// ObjectId der Blockreferenz
        /// </summary>
        internal ObjectId BlockReferenceId { get; private set; }

        /// <summary>
        /// ObjectId des Eigentümers (Raum oder Blockdefinition, die die Referenz enthält)
        /// </summary>
        internal ObjectId OwnerId { get; private set; }

        /// <summary>
        /// merkt sich Blockreferenz und Eigentümer
        /// </summary>
        /// <param name="_br">geöffnete Blockreferenz</param>
        internal OwnerByBlockreference(BlockReference _br)
        {
            // Like _BlockTableRecord.Bref, only ids are kept, so the entry stays valid after the
            // reference is closed.
            BlockReferenceId = _br.ObjectId;
            OwnerId = _br.OwnerId;
        }
    }
}
