using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace AcObjectExtensions
{
    /// <summary>
    /// Jig zum Platzieren einer Blockreferenz (Einfügepunkt), bevor sie in die Datenbank eingefügt wird.
    /// Aufruf über Editor.Drag(...).
    /// </summary>
    internal class BlockRefJig : EntityJig
    {
        /// <summary>
        /// zuletzt gewählter Einfügepunkt
        /// </summary>
        private Point3d _Position;

        /// <summary>
        /// Jig für die Blockreferenz
        /// </summary>
        /// <param name="_br">Blockreferenz (noch nicht in der Datenbank)</param>
        internal BlockRefJig(BlockReference _br) : base(_br)
        {
            _Position = _br.Position;
        }

        /// <summary>
        /// fragt den Einfügepunkt ab, während der Cursor bewegt wird
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts _prompts)
        {
            JigPromptPointOptions _Options = new JigPromptPointOptions("\nEinfügepunkt: ");
            PromptPointResult _Result = _prompts.AcquirePoint(_Options);

            if (_Result.Status != PromptStatus.OK) return SamplerStatus.Cancel;
            // An unchanged point needs no redraw.
            if (_Result.Value.IsEqualTo(_Position)) return SamplerStatus.NoChange;

            _Position = _Result.Value;
            return SamplerStatus.OK;
        }

        /// <summary>
        /// setzt die Blockreferenz auf den gewählten Punkt
        /// </summary>
        protected override bool Update()
        {
            ((BlockReference)Entity).Position = _Position;
            return true;
        }
    }
}
