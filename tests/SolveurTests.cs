using System;
using System.Collections.Generic;
using Xunit;

namespace sample_suivant {
    public class SolveurTests {
        internal static List<Cube> Resoudre(float cx, float cy, float cz, float ox, float oy, float oz) {
            Coord contener = new Coord { X = cx, Y = cy, Z = cz };
            Coord objet = new Coord { X = ox, Y = oy, Z = oz };
            ListeCube tetes = null;
            Assert.Equal(0, new Solveur_simple().Solve(contener, objet, ref tetes));
            List<Cube> cubes = new List<Cube>();
            for (; tetes != null; tetes = tetes.getSuivant())
                cubes.Add(tetes.getCube());
            return cubes;
        }

        static float[] Position(Cube c) {
            return new[] { c.getXpos(), c.getYpos(), c.getZpos() };
        }

        static float[] Taille(Cube c) {
            return new[] { c.getTailleX(), c.getTailleY(), c.getTailleZ() };
        }

        [Fact]
        public void RangeLesBoitesDeMainDansLaSphere() {
            List<Cube> cubes = Resoudre(100, 100, 100, 20, 15, 8);

            Assert.Equal(219, cubes.Count);
            foreach (Cube c in cubes) {
                // Every container remainder is 0 for one side, so the first orientation is kept.
                Assert.Equal(new float[] { 20, 15, 8 }, Taille(c));
                float x = c.getXpos() + 10, y = c.getYpos() + 7.5f, z = c.getZpos() + 4;
                Assert.True(x * x + y * y + z * z < 10000f);
            }
            // Newest first: the last box filled heads the list, the corner box ends it.
            Assert.Equal(new float[] { 80, 30, 16 }, Position(cubes[0]));
            Assert.Equal(new float[] { 0, 0, 0 }, Position(cubes[cubes.Count - 1]));
        }

        [Fact]
        public void ReglesDeLOrientationEtDeLaSphere() {
            // Remainders' products: 36, 80, 36, 24, 80, 24; the first 24, (9,11,7), is kept.
            List<Cube> cubes = Resoudre(30, 30, 50, 7, 9, 11);
            Assert.Equal(3 * 2 * 7, cubes.Count);
            Assert.All(cubes, c => Assert.Equal(new float[] { 9, 11, 7 }, Taille(c)));

            // The grid has six boxes; the one centred on (36,48,80) lies at exactly 100.
            cubes = Resoudre(72, 64, 96, 72, 32, 32);
            Assert.Equal(5, cubes.Count);
            Assert.DoesNotContain(cubes, c => c.getYpos() == 32 && c.getZpos() == 64);

            // A box that does not fit gives an empty list.
            Assert.Empty(Resoudre(100, 100, 100, 200, 15, 8));
        }
    }
}
