using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace FlurBoundary.Tests
{
    public class FlurBoundaryTests
    {
        /// <summary>An outer square 0..100 and an inner square 20..60; points inside the inner one, in the ring and outside both.</summary>
        private static Database Drawing()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            Host.Append(db, Host.Square(0, 100), Host.Square(20, 60),
                new DBPoint(new Point3d(30, 30, 0)), new DBPoint(new Point3d(10, 10, 0)), new DBPoint(new Point3d(200, 0, 0)));
            return db;
        }

        [Fact]
        public void RunTool_AppendsTheOutlineAroundEachPoint_OnceEach()
        {
            Host.NewDrawing("ALL\n\n");
            Database db = Drawing();

            Tool.RunTool(false, false);

            List<Polyline> outlines = Host.ModelSpace(db).OfType<Polyline>().ToList();
            Assert.Equal(4, outlines.Count);
            Assert.Equal(2, outlines.Count(p => p.Closed && p.GetPoint2dAt(0).Equals(new Point2d(0, 0))));
            Assert.Equal(2, outlines.Count(p => p.Closed && p.GetPoint2dAt(0).Equals(new Point2d(20, 20))));
        }

        [Fact]
        public void RunTool_CancelledSelection_LeavesTheDrawingAsItWas()
        {
            Host.NewDrawing("ALL\n");
            Database db = Drawing();

            Tool.RunTool(false, false);

            Assert.Equal(5, Host.ModelSpace(db).Count);
        }
    }
}
