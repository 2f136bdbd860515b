using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace AcObjectExtensions
{
    /// <summary>
    /// Jig zum Drehen einer Blockreferenz um ihren Einfügepunkt, bevor sie in die Datenbank eingefügt wird.
    /// Aufruf über Editor.Drag(...); der gewählte Winkel steht danach in mActualRotation.
    /// </summary>
    internal class BlockJigRotate : EntityJig
    {
        /// <summary>
        /// Eingabeaufforderung
        /// </summary>
        private readonly string _Prompt;

        /// <summary>
        /// Drehpunkt (Einfügepunkt der Blockreferenz)
        /// </summary>
        private readonly Point3d _BasePoint;

        /// <summary>
        /// zuletzt gewählter Drehwinkel im Bogenmaß
        /// </summary>
        internal double mActualRotation { get; private set; }

        /// <summary>
        /// Jig für die Drehung der Blockreferenz
        /// </summary>
        /// <param name="_br">Blockreferenz (noch nicht in der Datenbank)</param>
        /// <param name="_prompt">Eingabeaufforderung, z.B. "\nDrehwinkel: "</param>
        internal BlockJigRotate(BlockReference _br, string _prompt) : base(_br)
        {
            _Prompt = _prompt;
            _BasePoint = _br.Position;
            mActualRotation = _br.Rotation;
        }

        /// <summary>
        /// fragt den Drehwinkel ab (Cursor um den Einfügepunkt oder eingetippter Wert)
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts _prompts)
        {
            // The rubber band runs from the insertion point, so the angle follows the cursor
            // around it.
            JigPromptAngleOptions _Options = new JigPromptAngleOptions(_Prompt);
            _Options.BasePoint = _BasePoint;
            _Options.UseBasePoint = true;
            PromptDoubleResult _Result = _prompts.AcquireAngle(_Options);

            if (_Result.Status != PromptStatus.OK) return SamplerStatus.Cancel;
            if (Math.Abs(_Result.Value - mActualRotation) < 1e-12) return SamplerStatus.NoChange;

            mActualRotation = _Result.Value;
            return SamplerStatus.OK;
        }

        /// <summary>
        /// dreht die Blockreferenz auf den gewählten Winkel
        /// </summary>
        protected override bool Update()
        {
            ((BlockReference)Entity).Rotation = mActualRotation;
            return true;
        }
    }
}
