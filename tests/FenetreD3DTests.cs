/*
 * Runs FenetreD3D.Main and checks, through reflection on private fields, the window it builds and
 * how keys turn the view. PendantMain starts a timer and then runs Main. On the first tick it
 * inspects the open window, sends Escape, and holds any failure until Main has returned. Corners
 * are compared as sorted text, so a vertex buffer and a box match whatever the order of their
 * vertices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Xunit;

namespace sample_suivant {
    public class FenetreD3DTests {
        /// <summary>
        /// Champ adds Public to these flags, so it reads fields of either visibility, such as the
        /// X, Y and Z of the vertex structs.
        /// </summary>
        const BindingFlags Prive = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// A field name that does not exist makes GetField return null, so the call ends in a
        /// NullReferenceException rather than a default value.
        /// </summary>
        static T Champ<T>(object o, string nom) {
            return (T)o.GetType().GetField(nom, Prive | BindingFlags.Public).GetValue(o);
        }

        static void Touche(FenetreD3D f, char c) {
            // Calling the protected OnKeyPress directly runs the handler at once on this thread,
            // without passing through the message queue.
            typeof(FenetreD3D).GetMethod("OnKeyPress", Prive).Invoke(f, new object[] { new KeyPressEventArgs(c) });
        }

        // Runs FenetreD3D.Main; once its loop turns, looks at the window, then presses Escape, which must end Main.
        static void PendantMain(Action<FenetreD3D> regarder) {
            Exception erreur = null;
            // A Windows Forms timer ticks only while messages are pumped, so the check waits until
            // Main's loop is running.
            using (Timer timer = new Timer { Interval = 200 }) {
                timer.Tick += delegate {
                    // Stopping first keeps a second tick from running the checks again while they
                    // are still in progress.
                    timer.Stop();
                    FenetreD3D f = Application.OpenForms.OfType<FenetreD3D>().Single();
                    try {
                        regarder(f);
                        Touche(f, (char)27);
                    } catch (Exception e) {
                        erreur = e;
                    }
                    // Closing the window lets Main return, so the test cannot hang. A failed check
                    // keeps priority over the Escape error.
                    if (f.Created) {
                        erreur = erreur ?? new Exception("Escape left the window open");
                        f.Close();
                    }
                };
                timer.Start();
                FenetreD3D.Main();
            }
            // Capture rethrows the failure with its original stack trace.
            if (erreur != null) ExceptionDispatchInfo.Capture(erreur).Throw();
        }

        // The corners that a vertex buffer holds, as text, and those of a box.
        static string Coins(VertexBuffer vb) {
            // A corner may appear at several vertices. Distinct and the sort turn the buffer into
            // the same sorted set of corners that Coins(Cube) yields.
            return string.Join(" ", vb.Data.Cast<object>()
                .Select(v => Champ<float>(v, "X") + "," + Champ<float>(v, "Y") + "," + Champ<float>(v, "Z"))
                .Distinct().OrderBy(s => s));
        }

        static string Coins(Cube c) {
            // For a box at 0,0,0 of size 100, this gives eight strings, from "0,0,0" to
            // "100,100,100".
            var coins = from x in new[] { c.getXpos(), c.getXpos() + c.getTailleX() }
                        from y in new[] { c.getYpos(), c.getYpos() + c.getTailleY() }
                        from z in new[] { c.getZpos(), c.getZpos() + c.getTailleZ() }
                        select x + "," + y + "," + z;
            return string.Join(" ", coins.OrderBy(s => s));
        }

        [Fact]
        public void MainMontreLesBoitesRangees() {
            List<Cube> boites = SolveurTests.Resoudre(100, 100, 100, 20, 15, 8);
            PendantMain(f => {
                Assert.Equal(new Size(500, 500), f.ClientSize);
                Assert.Equal(" test", f.Text);
                Device device = Champ<Device>(f, "device");
                Assert.NotNull(device);

                VertexBuffer contener = Champ<CubeD3D>(f, "contener").getVertexBuffer();
                Assert.Equal(Coins(new Cube(0, 0, 0, 100, 100, 100)), Coins(contener));
                Assert.All(contener.Data.Cast<object>(), v => Assert.Equal(Color.DarkCyan.ToArgb(), Champ<int>(v, "color")));

                // One vertex buffer per solved box, in the order the boxes were made.
                List<string> dessinees = new List<string>();
                for (ListeCubeD3D l = Champ<ListeCubeD3D>(f, "cd"); l != null; l = l.getSuivant())
                    dessinees.Add(Coins(l.getCube().getVertexBuffer()));
                // Resoudre lists the newest box first, so the reversed list must match the chain
                // from cd entry by entry.
                Assert.Equal(boites.Select(Coins).Reverse(), dessinees);

                // The test host runs from the SDK's folder, with no texture two folders above it:
                // init_graphs caught the DirectXException and the frames go on, the container last.
                Assert.Null(Champ<Texture>(f, "tBoite"));
                Assert.Same(contener, device.GetStreamSource(0));
                Assert.True(device.RenderState.AlphaBlendEnable);
            });
        }

        [Fact]
        public void LesTouchesTournentLaVue() {
            // One key press turns the view by pi/16, and sin(pi/16) is about 0.19509, checked to
            // five decimals. The sequence 'q' then 'D' returns M31 to 0; 'Z' then two 's' leaves
            // M32 one step positive.
            double pas = Math.PI / 16;
            PendantMain(f => {
                Transforms t = Champ<Device>(f, "device").Transform;
                Touche(f, 'q');
                Assert.Equal(Math.Sin(pas), t.World.M31, 5);
                Matrix vue = t.World;
                Touche(f, 'x');
                // Equality on the Matrix struct compares all sixteen floats, so 'x' must leave the
                // view exactly unchanged.
                Assert.Equal(vue, t.World);
                Touche(f, 'D');
                Assert.Equal(0, t.World.M31, 5);
                Touche(f, 'Z');
                Assert.Equal(-Math.Sin(pas), t.World.M32, 5);
                Touche(f, 's');
                Touche(f, 's');
                Assert.Equal(Math.Sin(pas), t.World.M32, 5);
            });
        }
    }
}
