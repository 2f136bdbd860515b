/*
 * Exercises the AcObjectExtensions helpers on drawings from Host: xdata and xrecord building,
 * handle lookup, layer and text style creation, and finding blocks by attribute tag. Most tests
 * open a new drawing first, so objects from earlier tests do not carry over. The typed-value test
 * needs no drawing and runs without one.
 */
using System.Collections.Generic;
using AcObjectExtensions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace FlurBoundary.Tests
{
    /// <summary>Rules of the library code that the stand-in can run.</summary>
    public class LibraryTests
    {
        [Fact]
        public void XDictionary_KeepsTheCallersTransaction_AndReadsAnyObjectsHandle()
        {
            Host.NewDrawing();
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBPoint point = new DBPoint(new Point3d(1, 2, 0));
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                ((BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)).AppendEntity(point);
                tr.AddNewlyCreatedDBObject(point, true);

                // A new point has no xdata under this application name, so the helper must return
                // an empty collection rather than fail.
                Assert.Empty(XDictionary.GetXdata(point.ObjectId, "FlurBoundary"));
                // The current layer's id, not the point's, shows the helper works for any object
                // id.
                Assert.Equal(db.Clayer.Handle.ToString(), XDictionary.ObjectID2Handle(db.Clayer));
                // After both helper calls the caller's transaction must still be the top one, so
                // neither left another transaction open nor ended this one.
                Assert.Same(tr, db.TransactionManager.TopTransaction);
                tr.Commit();
            }
            // Only after the commit is the point in model space, which proves the helpers did not
            // abort the caller's transaction.
            Assert.Single(Host.ModelSpace(db));
        }

        [Fact]
        public void TypedValues_StoreIntsAs32Bit_AndSkipNulls()
        {
            // 70000 is above the 16-bit limit of 32767, so it must get DXF code 1071 (32-bit
            // integer) and not 1070.
            Assert.Equal(1071, Helper.GetTypedValue(70000).TypeCode);
            Assert.Equal(1071, XDictionary.GetTypedValue(70000).TypeCode);
            // The null element is dropped, so a two-element input yields a single TypedValue.
            Assert.Single(XDictionary.MakeXRecord(new object[] { null, "a" }, 1).Data.AsArray());
            Assert.Single(Helper.MakeXRecord(new object[] { null, "a" }, 1).Data.AsArray());
        }

        [Fact]
        public void CreateLayer_GivesTheAciColour_AndFailsForARejectedName()
        {
            Host.NewDrawing();
            Document doc = Application.DocumentManager.MdiActiveDocument;

            Assert.True(doc.dtCreate_layer(doc.Database, "Grenze", 3));
            // An empty layer name is reported as false rather than thrown.
            Assert.False(doc.dtCreate_layer(doc.Database, "", 3));

            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForRead);
                LayerTableRecord layer = (LayerTableRecord)tr.GetObject(lt["Grenze"], OpenMode.ForRead);
                Assert.Equal(Color.FromColorIndex(ColorMethod.ByAci, 3), layer.Color);
            }
        }

        [Fact]
        public void TextStyle_IsAddedOnlyWhenAsked()
        {
            Host.NewDrawing();
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // With the create flag false a missing style yields ObjectId.Null; with true the
                // same call adds it and returns its id.
                Assert.Equal(ObjectId.Null, db.dtGetTextStyleTableRecordId(tr, "Schrift", "Arial", false));
                Assert.NotEqual(ObjectId.Null, db.dtGetTextStyleTableRecordId(tr, "Schrift", "Arial", true));
            }
        }

        [Fact]
        public void BlocksWithAttribute_AWildcardIsMetByAnyTagOfThatPrefix()
        {
            Host.NewDrawing();
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // The block table is opened for write because new records are added to it.
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                // Three blocks with tags ABX, ABY and CD; only the first two start with the prefix
                // AB.
                foreach (string[] block in new[] { new[] { "B1", "ABX" }, new[] { "B2", "ABY" }, new[] { "B3", "CD" } })
                {
                    BlockTableRecord btr = new BlockTableRecord { Name = block[0] };
                    bt.Add(btr);
                    tr.AddNewlyCreatedDBObject(btr, true);
                    AttributeDefinition def = new AttributeDefinition { Tag = block[1] };
                    btr.AppendEntity(def);
                    tr.AddNewlyCreatedDBObject(def, true);
                }
                tr.Commit();
            }
            List<string> wanted = new List<string> { "AB*" };

            // The prefix wildcard matches ABX and ABY, giving B1 and B2 in this order and leaving
            // out B3.
            Assert.Equal(new[] { "B1", "B2" }, db.dtGetBlocksWithAttribute(wanted));
            // The caller's list must come back unchanged, so the helper may not rewrite or expand
            // the wildcard in place.
            Assert.Equal(new[] { "AB*" }, wanted);
        }
    }
}
