using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace AcObjectExtensions
{
    /// <summary>
    /// Erweiterungen für Autodesk.AutoCAD.DatabaseServices.AttributeReference
    /// </summary>
    internal static class _AttributReference
    {
        /// <summary>
        /// freie Funktion zum Wandeln eines Attributs in einen reinen Text.
        /// Der neue Text wird in den Raum eingefügt, der die Blockreferenz enthält (z.B. MS),
        /// und für Schreibzugriff offen zurückgegeben.
        /// </summary>
        /// <param name="_att">Attribut (Eigentümer ist die Blockreferenz)</param>
        /// <param name="_tr">Transaction. Es wird nicht committet.</param>
        /// <param name="_DeleteAttribute">true, wenn das Attribut gelöscht werden soll</param>
        /// <returns>neuer Text</returns>
        internal static DBText dtConvertToText(this AttributeReference _att, Transaction _tr, bool _DeleteAttribute)
        {
            DBText _txt = new DBText();
            // Layer, colour, linetype, lineweight and the like first, then the text's own values,
            // so the text looks and sits like the attribute. Attribute position values are
            // already in the reference's space.
            _txt.SetPropertiesFrom(_att);
            _txt.TextStyleId = _att.TextStyleId;
            _txt.TextString = _att.TextString;
            _txt.Height = _att.Height;
            _txt.WidthFactor = _att.WidthFactor;
            _txt.Oblique = _att.Oblique;
            _txt.Rotation = _att.Rotation;
            _txt.Thickness = _att.Thickness;
            _txt.Normal = _att.Normal;
            _txt.IsMirroredInX = _att.IsMirroredInX;
            _txt.IsMirroredInY = _att.IsMirroredInY;
            _txt.HorizontalMode = _att.HorizontalMode;
            _txt.VerticalMode = _att.VerticalMode;
            _txt.Position = _att.Position;
            // A left/baseline text has no alignment point of its own; any other alignment is
            // placed by it.
            if (_att.HorizontalMode != TextHorizontalMode.TextLeft || _att.VerticalMode != TextVerticalMode.TextBase)
                _txt.AlignmentPoint = _att.AlignmentPoint;

            // The attribute's owner is the block reference; the text goes into the space (or
            // block) that owns that reference.
            DBObject _br = _tr.GetObject(_att.OwnerId, OpenMode.ForRead);
            using (BlockTableRecord _Space = (BlockTableRecord)_tr.GetObject(_br.OwnerId, OpenMode.ForWrite))
            {
                _BlockTableRecord.dtAppendEntity(_Space, _tr, _txt);
            }

            if (_DeleteAttribute)
            {
                // The attribute may have been opened for read.
                if (!_att.IsWriteEnabled) _att.UpgradeOpen();
                _att.Erase(true);
            }

            return _txt;
        }
    }
}
