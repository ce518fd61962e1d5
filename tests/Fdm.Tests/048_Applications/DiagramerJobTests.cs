/*
 * Drives the Diagramer for the RSG45 recorder through a DiagramerSession and checks what its
 * commands produce. Commands are run by id, and nodes are placed with simulated clicks at drawing
 * coordinates. The tests cover several paths: export to an INI file plus an 8-bit indexed
 * background bitmap, grouping and ungrouping, moving a text node, the defaults a new drawing
 * takes, and re-importing an exported INI. Each test body runs inside the lambda given to Run, on
 * the session's UI thread.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Jalvirio.Diagramer.Application.Diagram.Targets;
using Jalvirio.Diagramer.Application.Nodes;
using Jalvirio.Diagramer.Interfaces;
using Nevron.Diagram;
using Xunit;

namespace Fdm.Tests.Applications
{
    public class DiagramerJobTests
    {
        /// <summary>
        /// List index of the recorder in the target settings dialog's device combo box; the session
        /// selects it whenever that dialog opens.
        /// </summary>
        private const int RSG45 = 2;
        /// <summary>
        /// Command ids looked up with GetCommandFromId; the session's Execute throws unless the
        /// command exists and is enabled at that moment.
        /// </summary>
        private const int NewDrawing = 0, ExportTargetSettings = 6, ImportTargetSettings = 9, EnableCreateText = 88, TargetNode = 173;
        private const int SelectAll = 15, EnableCreateRectangle = 78, Group = 135, Ungroup = 136;

        /// <summary>New RSG45 drawing, a text node and a channel node placed with their tools, exported with the export command.</summary>
        private static void DrawAndExport(DiagramerSession session)
        {
            // NewDrawing opens the target settings dialog, which the session answers with the
            // RSG45. The text tool then places a text node at (40, 300), the target node tool
            // places a channel node at (200, 100), and the export writes into the session folder.
            session.Execute(NewDrawing);
            session.Execute(EnableCreateText);
            session.Click(40, 300);
            session.Execute(TargetNode);
            session.Click(200, 100);
            session.Execute(ExportTargetSettings);
        }

        /// <summary>
        /// Copies row by row because a locked row is Stride bytes long, padded to a multiple of 4
        /// (a 30-pixel row takes 32). Only Width bytes of each row are copied, so the result holds
        /// Width × Height indexes with no padding.
        /// </summary>
        private static byte[] PixelIndexes(Bitmap image, Rectangle area)
        {
            var data = image.LockBits(area, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
            var indexes = new byte[area.Width * area.Height];
            for (var y = 0; y < area.Height; y++)
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, indexes, y * area.Width, area.Width);
            image.UnlockBits(data);
            return indexes;
        }

        [Fact]
        public void ExportWritesTheChannelNodesIniAndABackgroundInTheRecordersPalette()
        {
            DiagramerSession.Run(RSG45, session =>
            {
                DrawAndExport(session);

                Assert.Equal(TargetKeys.RSG45, session.Controller.Target.Target);
                Assert.Single(session.Document.AllNodes.OfType<NTextShape>());
                var lines = File.ReadAllLines(Path.Combine(session.Directory, "PP_GROUP_01.INI"));
                // The INI has one line for every node the recorder allows, whether it is used or
                // not.
                Assert.Equal(session.Controller.Target.MaxNodeCount, lines.Length);
                // The only channel node becomes entry 1, with the coordinates it was clicked at;
                // unused entries hold -1;-1 and zeros.
                Assert.StartsWith("1=200;100;1;0;0 //", lines[0]);
                Assert.EndsWith("//RSG45", lines[0]);
                Assert.Equal("2=-1;-1;0;0;0", lines[1]);
                var channelNode = session.Document.GetAllTargetNodes().Single();
                Assert.InRange(channelNode.Width, 30, 200); // the value and unit drawn at the font size

                using (var image = new Bitmap(Path.Combine(session.Directory, "PP_GROUP_01.bmp")))
                {
                    Assert.Equal(PixelFormat.Format8bppIndexed, image.PixelFormat);
                    var palette = session.Controller.Target.ColorPalette;
                    // Colours are compared as ARGB ints because Color equality also compares
                    // names. Only the first palette.Count entries are compared, since the bitmap's
                    // palette may hold more.
                    Assert.Equal(palette.Select(c => c.ToArgb()), image.Palette.Entries.Take(palette.Count).Select(c => c.ToArgb()));
                    Assert.Equal(session.Document.Width, image.Width);
                    var white = palette.FindIndex(c => c.ToArgb() == Color.White.ToArgb());
                    // At least one index in the 100 × 50 area at the text node's click point
                    // differs from white, so the text was drawn into the background.
                    Assert.Contains(PixelIndexes(image, new Rectangle(40, 300, 100, 50)), index => index != white);
                }
            });
        }

        [Fact]
        public void UngroupSplitsASingleSelectedGroup()
        {
            DiagramerSession.Run(RSG45, session =>
            {
                session.Execute(EnableCreateRectangle);
                session.Click(40, 40);
                session.Execute(EnableCreateRectangle);
                session.Click(300, 200);
                session.Execute(SelectAll);
                session.Execute(Group);
                Assert.IsType<NGroup>(session.Document.ActiveLayer.Children(null).Single());

                // A click inside the group, near the first rectangle placed at (40, 40), selects
                // the group for Ungroup.
                session.Click(60, 50);
                session.Execute(Ungroup);

                var nodes = session.Document.ActiveLayer.Children(null);
                Assert.Equal(2, nodes.Count);
                Assert.DoesNotContain(nodes, node => node is NGroup);
            });
        }

        [Fact]
        public void MovingATextNodeKeepsItsNumber()
        {
            DiagramerSession.Run(RSG45, session =>
            {
                session.Execute(NewDrawing);
                session.Execute(EnableCreateText);
                session.Click(40, 300);
                var shape = session.Document.AllNodes.OfType<NTextShape>().Single();

                // The shape is moved directly, without the mouse; the INode kept in its Tag must
                // follow it.
                shape.Location = new Nevron.GraphicsCore.NPointF(60, 320);

                var node = (INode)shape.Tag;
                Assert.Equal(60, node.X);
                Assert.Equal(1, node.Id);
            });
        }

        [Fact]
        public void NewDrawingOffersTheCurrentProjectNameAndGroup()
        {
            DiagramerSession.Run(RSG45, session =>
            {
                var document = (Jalvirio.Diagramer.Application.Diagram.Document)session.Document.Tag;
                document.Name = "Tank";
                document.GroupNumber = 3;

                // The session answers the target settings dialog with OK, so the name and group
                // number it offers from the current document end up on the target.
                session.Execute(NewDrawing);

                Assert.Equal("Tank", session.Controller.Target.Name);
                Assert.Equal(3, session.Controller.Target.GroupNumber);
            });
        }

        [Fact]
        public void ImportOfTheExportedIniPlacesTheSameChannelNodes()
        {
            DiagramerSession.Run(RSG45, session =>
            {
                DrawAndExport(session);
                var exported = session.Document.GetAllTargetNodes().Cast<TargetNode>().Single();

                session.Execute(NewDrawing);
                // NewDrawing leaves no target shapes, so the single node found after the import
                // can only come from the INI.
                Assert.Empty(session.Document.GetAllTargetShapes());
                // The session types this path into the file dialog's name box and presses Open.
                session.FileToOpen = Path.Combine(session.Directory, "PP_GROUP_01.INI");
                session.Execute(ImportTargetSettings);

                var imported = session.Document.GetAllTargetNodes().Cast<TargetNode>().Single();
                Assert.Equal(exported.ChannelNumber, imported.ChannelNumber);
                Assert.Equal(exported.ChannelName, imported.ChannelName);
                Assert.Equal(exported.X, imported.X);
                Assert.Equal(exported.Y, imported.Y);
                Assert.Equal(exported.FontSize, imported.FontSize);
            });
        }
    }
}
