/*
 * Fills a box-shaped container with copies of one smaller box and shows the result in a Direct3D
 * window. Main gives a container of 100×100×100 and a box of 20×15×8 to Solveur_simple.Solve,
 * which picks one axis order for the box, steps it across the container on a grid and returns a
 * linked ListeCube of the placed cubes. FenetreD3D then builds a vertex buffer per cube (CubeD3D,
 * chained in ListeCubeD3D), draws those cubes and a blended container cube each frame, and rotates
 * the world with the keyboard. The device must exist before SetListeCube runs, because every
 * CubeD3D creates its buffer on it.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace sample_suivant {
    /// <summary>
    /// Holds a box as its lowest corner (Xpos, Ypos, Zpos) plus its extent on each axis, so the
    /// opposite corner is position plus size.
    /// </summary>
    public class Cube {
        private float Xpos; // position du coin du Cube
        private float Ypos;
        private float Zpos;
        private float TailleX; // taille du Cube
        private float TailleY;
        private float TailleZ;
        public Cube(float Xpos, float Ypos, float Zpos, float TailleX, // constructeur
                    float TailleY, float TailleZ){
            this.Xpos = Xpos;
            this.Ypos = Ypos;
            this.Zpos = Zpos;
            this.TailleX = TailleX;
            this.TailleY = TailleY;
            this.TailleZ = TailleZ;
        }
        // Les accesseurs
        public float getXpos() {
            return Xpos;
        }
        public float getYpos() {
            return Ypos;
        }
        public float getZpos() {
            return Zpos;
        }
        public float getTailleX() {
            return TailleX;
        }
        public float getTailleY() {
            return TailleY;
        }
        public float getTailleZ() {
            return TailleZ;
        }
    }

    // point de vue des données physiques
    public struct Coord {
        public float X;
        public float Y;
        public float Z;
    }

    /// <summary>
    /// Holds no state, so one instance can run Solve any number of times.
    /// </summary>
    class Solveur_simple {
        public Solveur_simple() // constructeur vide
        {
        }
        // le cube est affiché dans une sphère de rayon =100
        private bool a_afficher(float X, float Y, float Z) {
            // Compares the squared distance from the origin with 100² = 10000, which needs no
            // square root.
            return (((X * X) + (Y * Y) + (Z * Z)) < 10000f);
        }

        /// <summary>
        /// Always returns 0; the result is the list left in cub. Worked case from Main: every
        /// orientation of 20×15×8 puts 20 on some axis, and 100 % 20 = 0, so each product h is 0
        /// and the first orientation (20,15,8) is kept. The grid then takes X = 0..80 (5 steps), Y
        /// = 0..75 (6 steps, since 90 &gt; 100 − 15) and Z = 0..88 (12 steps), which is 360
        /// positions before the sphere test.
        /// </summary>
        public int Solve(Coord contener, Coord objet, ref ListeCube cub) { // résolution, cub est la liste des cubes à afficher
            int orientation;
            float X, Y, Z; // position courante d'affichage
            float X_orient, Y_orient, Z_orient; // objet selon l'orientation        
            float h;
            // pour chaque orientation :
            float nombre_max = contener.X * contener.Y * contener.Z;
            // la dimension testée (essai d'optimisation pour placer le + d'objet possible)
            float rdx_max, rdy_max, rdz_max; // la dimension utilisé avec l'optimisation 

            // These defaults are used for the grid when no orientation's remainder product falls
            // below the container volume.
            rdx_max = objet.X;
            rdy_max = objet.Y;
            rdz_max = objet.Z;
            // Any list passed in through cub is dropped; each new cube is pushed on the front, so
            // the head is the last cube placed.
            cub = null;

            // Tries all six ways of assigning the box's three sizes to the container axes and
            // scores each by the product of the leftover lengths on the three axes.
            for (orientation = 0; orientation < 6; orientation++) {
                switch (orientation) {
                    case 0: // (hauteur,plancher,large)
                        X_orient = objet.X;
                        Y_orient = objet.Y;
                        Z_orient = objet.Z;
                        break;
                    case 1:             // (hauteur,large,plancher)
                        X_orient = objet.X;
                        Y_orient = objet.Z;
                        Z_orient = objet.Y;
                        break;
                    case 2:             // (plancher,hauteur,large)
                        X_orient = objet.Y;
                        Y_orient = objet.X;
                        Z_orient = objet.Z;
                        break;
                    case 3:             // (plancher,large,hauteur)
                        X_orient = objet.Y;
                        Y_orient = objet.Z;
                        Z_orient = objet.X;
                        break;
                    case 4:             // (large,hauteur,plancher)
                        X_orient = objet.Z;
                        Y_orient = objet.X;
                        Z_orient = objet.Y;
                        break;
                    default:
                        X_orient = objet.Z;
                        Y_orient = objet.Y;
                        Z_orient = objet.X;
                        break;
                }
                // l'optimisation : Reste X dans la dimension X
                float restex = contener.X % (X_orient);
                // reste Y dans la dimension Y
                float restey = contener.Y % (Y_orient);
                // reste Z dans la dimension Z
                float restez = contener.Z % (Z_orient);
                // utilisation de la mémoire libre
                h = restex * restey * restez;
                // The comparison is strict, so on a tie the earlier orientation is kept. A zero
                // remainder on any single axis makes h zero.
                if (h < nombre_max) {
                    nombre_max = h;
                    rdx_max = X_orient;
                    rdy_max = Y_orient;
                    rdz_max = Z_orient;
                }
            }
            // remplissage du plancher
            for (X = 0; X <= contener.X - rdx_max; X += rdx_max) {
                // remplissage en hauteur
                for (Y = 0; Y <= contener.Y - rdy_max; Y += rdy_max) {
                    // remplissage en profondeur
                    for (Z = 0; Z <= contener.Z - rdz_max; Z += rdz_max) {
                        // on construit les cubes s'ils doivent être affichés (ils sont dans la sphère)
                        // attention, X , Y, Z sont des coordonnées aux coins
                        if (a_afficher(X + rdx_max / 2, Y + rdy_max / 2, Z + rdz_max / 2))
                            // le nouveau élément de la liste cub est un cube positionné en (X,Y,Z)
                            // il a la taille de la dimension max : (rdx_max,rdy_max,rdz_max)
                            cub = new ListeCube(new Cube(X, Y, Z, rdx_max, rdy_max, rdz_max), cub);
                    } // fin du remplissage en profondeur
                } // fin du remplissage en hauteur
            } // fin du remplissage du plancher
              // liste de cube à afficher, nombre de cube à afficher ok
            return 0; // tout s'est bien passé
        }
    }

    /// <summary>
    /// Turns one Cube into a Direct3D vertex buffer that is drawn as a single triangle strip, with
    /// every vertex tinted by the same colour.
    /// </summary>
    internal class CubeD3D {
        /// <summary>
        /// Fourteen vertices in a strip give 14 − 2 = 12 triangles, the count passed to
        /// DrawPrimitives.
        /// </summary>
        public const int NB_SOMMETS=14;
        private Cube c;
        private VertexBuffer vertexB;
        /// <summary>
        /// Position, diffuse colour and one texture pair, in the same order as the fields of
        /// CustomVertex, whose memory layout must match it.
        /// </summary>
        public const VertexFormats customVertexFormat = VertexFormats.Position | VertexFormats.Diffuse|VertexFormats.Texture1;
        private Color couleur;
        
        public CubeD3D(Cube c, Device d, Color col) {
            this.c = c; couleur = col;
            init_vertex(d);
        }
        private struct CustomVertex {
            public float X, Y, Z;
            public int color;
            public float tu, tv;
        }
        private void init_vertex(Device dev) {
            // WriteOnly in the default pool: the buffer is only filled through SetData and never
            // read back.
            vertexB = new VertexBuffer(typeof(CustomVertex), NB_SOMMETS, dev, Usage.WriteOnly, CubeD3D.customVertexFormat, Pool.Default);
            // The Created handler refills the buffer when it is created again, and the direct call
            // fills it the first time.
            vertexB.Created += new EventHandler(this.OnCreateVertexBuffer);
            this.OnCreateVertexBuffer(vertexB, null);
        }
        public void OnCreateVertexBuffer(object sender, EventArgs e) {
            float X = c.getXpos();
            float Y = c.getYpos();
            float Z = c.getZpos();
            // XX, YY, ZZ are the far corner, so the strip spans the box from (X,Y,Z) to (X+size,
            // Y+size, Z+size).
            float XX = c.getTailleX() + c.getXpos();
            float YY = c.getTailleY() + c.getYpos();
            float ZZ = c.getTailleZ() + c.getZpos();
            // The order of the vertices sets the strip's triangles and their winding, which
            // matters under counter-clockwise culling; the texture coordinates step by 0.2 in u
            // and 0.25 in v.
            CustomVertex[] verts = new CustomVertex[NB_SOMMETS];
            verts[0] = CreateVertex(X, YY, ZZ, 0.0f, 0.0f);
            verts[1] = CreateVertex(XX, YY, ZZ, 0.2f, 0.0f);
            verts[2] = CreateVertex(X, YY, Z, 0.0f, 0.250f);
            verts[3] = CreateVertex(XX, YY, Z, 0.2f, 0.250f);
            verts[4] = CreateVertex(XX, Y, Z, 0.2f, 0.500f);
            verts[5] = CreateVertex(XX, YY, ZZ, 0.4f, 0.25f);
            verts[6] = CreateVertex(XX, Y, ZZ, 0.4f, 0.500f);
            verts[7] = CreateVertex(X, Y, ZZ, 0.6f, 0.500f);
            verts[8] = CreateVertex(XX, Y, Z, 0.4f, 0.750f);
            verts[9] = CreateVertex(X, Y, Z, 0.6f, 0.75f);
            verts[10] = CreateVertex(X, YY, Z, 0.6f, 1.0f);
            verts[11] = CreateVertex(X, Y, ZZ, 0.8f, 0.75f);           
            verts[12] = CreateVertex(X, YY, ZZ, 0.8f,1.0f);               
            verts[13] = CreateVertex(XX, YY, ZZ, 1.0f, 1.0f);
            vertexB.SetData(verts, 0, LockFlags.None);
        }
        public VertexBuffer getVertexBuffer()
        {
            return vertexB;
        }
        private CustomVertex CreateVertex(float x, float y, float z, float tu, float tv) {
            CustomVertex vertex;
            vertex.X = x;
            vertex.Y = y;
            vertex.Z = z;

            // ToArgb packs alpha, red, green and blue into one int; Color.Transparent gives alpha
            // 0.
            vertex.color = couleur.ToArgb();
            vertex.tu = tu;
            vertex.tv = tv;

            return vertex;
        }
    }
    /// <summary>
    /// Singly linked list of drawable cubes; new nodes go on the front and a null next marks the
    /// end.
    /// </summary>
    internal class ListeCubeD3D {
        private ListeCubeD3D suivant;
        private CubeD3D c;
        public ListeCubeD3D(CubeD3D c, ListeCubeD3D suivant) {
                this.c = c;
                this.suivant = suivant;
        }
        public ListeCubeD3D getSuivant() {
                return suivant;
        }
        public CubeD3D getCube() {
                return c;
        }
    }
    /// <summary>
    /// Same front-inserted linked list, holding plain Cube values from Solve; a null list means no
    /// cubes.
    /// </summary>
    public class ListeCube {
        private ListeCube suivant;
        private Cube c;
        public ListeCube(Cube c, ListeCube suivant) {
                this.c = c;
                this.suivant = suivant;
        }
        public ListeCube getSuivant() {
                return suivant;
        }
        public Cube getCube() {
                return c;
        }
    } 

    /// <summary>
    /// Owns the device, the drawable cubes, the container cube and two textures, and renders them
    /// on demand and in Main's loop.
    /// </summary>
    public class FenetreD3D : Form {
        private Device device = null;
        private PresentParameters presentparams;
        /// <summary>
        /// Angles in radians, changed by keys and combined into the world matrix.
        /// </summary>
        private float rotationX;
        private float rotationY;
        private ListeCubeD3D cd;
        private CubeD3D contener;
        private Texture tFond;
        private Texture tBoite;
        
        public FenetreD3D(){
            this.ClientSize = new System.Drawing.Size(500, 500);
            this.Text = " test";
            rotationY = 0;
            rotationX = 0;
            cd = null;
        }

        /// <summary>
        /// Walking the list and prepending again reverses it, so cd starts with the first cube
        /// Solve placed. Each cube gets a buffer on device, so init_graphs has to succeed first.
        /// </summary>
        public void SetListeCube(ListeCube liste){
            for (;liste!=null;liste=liste.getSuivant()){
                CubeD3D t = new CubeD3D(liste.getCube(),device, Color.Transparent);                
                cd = new ListeCubeD3D(t, cd);
            }
        }
        /// <summary>
        /// Returns false on a DirectXException, but device may already be set by then, which Main
        /// checks separately.
        /// </summary>
        private bool init_graphs(){
            try{
                presentparams = new PresentParameters();
                presentparams.Windowed = true;
                presentparams.SwapEffect = SwapEffect.Discard;
                presentparams.PresentationInterval = PresentInterval.Default;
                presentparams.EnableAutoDepthStencil = true;
                presentparams.AutoDepthStencilFormat = DepthFormat.D16;
                // Software vertex processing on the default adapter, rendering into this form.
                device = new Device(Manager.Adapters.Default.Adapter,
                DeviceType.Hardware, 
                this, CreateFlags.SoftwareVertexProcessing, 
                presentparams);

                // Only reset is wired to an event; the container cube is created once, by the
                // direct call that follows.
                device.DeviceReset   += new System.EventHandler(this.OnResetDevice);
                this.OnCreateDevice( device, null );
                this.OnResetDevice( device, null );
                return true;
            } catch (DirectXException){return false;}
        }
        private void OnCreateDevice(object sender, EventArgs e ){
            Device dev = (Device) sender;
            // Same 100×100×100 size as the container Main gives to Solve, so the placed cubes sit
            // inside it.
            Cube c = new Cube(0,0,0,100,100,100); 
            contener = new CubeD3D(c,dev,Color.DarkCyan);
        }

        private void OnResetDevice(object sender, EventArgs e){
            Device dev = (Device) sender;
            // Textures are loaded again on each reset because the handler is also wired to
            // DeviceReset, so the previous ones are released first. The files are looked up two
            // folders above the startup path.
            if (tBoite != null) tBoite.Dispose();
            if (tFond != null) tFond.Dispose();
            tBoite = TextureLoader.FromFile(dev,
              Application.StartupPath + @"\..\..\tBoite2.bmp");
            tFond = TextureLoader.FromFile(dev,
              Application.StartupPath + @"\..\..\tFond2.bmp");
            // Render states are set here rather than once because a reset discards them.
            dev.RenderState.CullMode = Cull.CounterClockwise;
            dev.RenderState.Lighting = false;
            dev.RenderState.ZBufferEnable = true;
            dev.RenderState.ZBufferWriteEnable = true;
            dev.RenderState.ZBufferFunction = Compare.Always; 
            dev.VertexFormat = CubeD3D.customVertexFormat;
            // Blend factors: the result is source×source colour plus destination×destination
            // colour, used only while AlphaBlendEnable is on in Affichage.
            dev.RenderState.DestinationBlend = Blend.DestinationColor;            
            dev.RenderState.SourceBlend= Blend.SourceColor;
            device.RenderState.FillMode = FillMode.Solid;            
                        
            // The eye at (200,150,220) looks at (50,50,50), the centre of the 100-unit container,
            // with +Y as up.
            dev.Transform.View = Matrix.LookAtLH(
              new Vector3(200f, 150f, 220f ), new Vector3( 50f, 50f, 50.0f ), 
              new Vector3( 0.0f, 1.0f, 0.0f ) );
            // 45° field of view, aspect 1 to match the 500×500 client area, near plane 10 and far
            // plane 400.
            dev.Transform.Projection = Matrix.PerspectiveFovLH((float) Math.PI/4, 1, 10, 400);           
        }

        /// <summary>
        /// Q/D change yaw and Z/S change pitch, in either case.
        /// </summary>
        protected override void OnKeyPress( KeyPressEventArgs e ){
            if ((e.KeyChar.CompareTo('Q') == 0)||(e.KeyChar.CompareTo('q') == 0)) 
                    rotationY = rotationY + 0.19634955f;
            else if ((e.KeyChar.CompareTo('D') == 0)||(e.KeyChar.CompareTo('d') == 0)) 
                    rotationY = rotationY - 0.19634955f;
            else if ((e.KeyChar.CompareTo('Z') == 0)||(e.KeyChar.CompareTo('z') == 0)) 
                    rotationX = rotationX + 0.19634955f;
            else if ((e.KeyChar.CompareTo('S') == 0)||(e.KeyChar.CompareTo('s') == 0)) 
                    rotationX = rotationX - 0.19634955f;           
            // Rebuilt after every key press; yaw is the Y angle, pitch the X angle, roll stays 0.
            device.Transform.World = Matrix.RotationYawPitchRoll(rotationY,rotationX,0);
            // Character 27 is Escape; closing ends Main's loop because f.Created turns false.
            if (e.KeyChar.CompareTo((char)27)==0) this.Close();
        }
        protected override void OnPaint(PaintEventArgs e) {
            this.Affichage();
        }
        
        private void Affichage(){
            // Paint can arrive before init_graphs has made a device.
            if (device == null) return;

            device.Clear( ClearFlags.Target | ClearFlags.ZBuffer,
                        Color.CornflowerBlue, 1.0f, 0 );
            device.BeginScene();

            // The placed cubes are drawn first, opaque and with back faces culled.
            device.RenderState.CullMode = Cull.CounterClockwise;
            device.RenderState.AlphaBlendEnable = false;
            device.SetTexture(0, tBoite);
            for(ListeCubeD3D tmp = cd;tmp!=null; tmp = tmp.getSuivant()){
                device.SetStreamSource(0,tmp.getCube().getVertexBuffer(), 0);
                device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 12);
            }
            // The container is drawn last with no culling and blending on, so both its faces mix
            // with what is already in the target.
            device.RenderState.CullMode = Cull.None;
            device.RenderState.AlphaBlendEnable = true;
            device.SetTexture(0, tFond);
            device.SetStreamSource(0,contener.getVertexBuffer(), 0);
            device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 12);
            device.EndScene();
            device.Present();
        }
        /// <summary>
        /// The order is needed: Solve, then Show so the form exists, then the device, then the cube
        /// buffers, then the loop.
        /// </summary>
        public static void Main() {
            using (FenetreD3D f = new FenetreD3D()) {
                Solveur_simple s;
                Coord contener;
                Coord objet;
                ListeCube tetes;
                s = new Solveur_simple();
                tetes = null;
                contener.X = 100;
                contener.Y = 100;
                contener.Z = 100;
                objet.X = 20;
                objet.Y = 15;
                objet.Z = 8;
                // tetes starts as null and is replaced by the list Solve builds.
                s.Solve(contener, objet, ref tetes);
                f.Show();
                // A texture that can't be loaded leaves the device in place and the window goes
                // on; without a device there is nothing to show.
                if (!f.init_graphs() && f.device == null) return;
                f.SetListeCube(tetes);
                // Each pass draws one frame and then handles pending window messages, including
                // the key presses that change rotation.
                while (f.Created) {
                    f.Affichage();
                    Application.DoEvents();
                }
            }
        }
    }
}
