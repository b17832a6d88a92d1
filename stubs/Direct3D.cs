// Stand-in for Managed DirectX 9 (Microsoft.DirectX.Direct3D): only the members that the samples call.
// It is no renderer: the device keeps what it is given and draws nothing.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D {
    [Flags] public enum VertexFormats { Position = 1, Diffuse = 2, Texture1 = 4 }
    [Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
    public enum Usage { WriteOnly }
    public enum Pool { Default }
    public enum LockFlags { None }
    public enum DeviceType { Hardware }
    public enum CreateFlags { SoftwareVertexProcessing }
    public enum SwapEffect { Discard }
    public enum PresentInterval { Default }
    public enum DepthFormat { D16 }
    public enum Cull { None, CounterClockwise }
    public enum Compare { Always }
    public enum Blend { SourceColor, DestinationColor }
    public enum FillMode { Solid }
    public enum PrimitiveType { TriangleStrip }

    public class PresentParameters {
        public bool Windowed;
        public SwapEffect SwapEffect;
        public PresentInterval PresentationInterval;
        public bool EnableAutoDepthStencil;
        public DepthFormat AutoDepthStencilFormat;
    }

    public class AdapterInformation {
        public int Adapter;
    }

    public class AdapterList {
        public AdapterInformation Default = new AdapterInformation();
    }

    public static class Manager {
        public static readonly AdapterList Adapters = new AdapterList();
    }

    public class RenderStates {
        public Cull CullMode;
        public bool Lighting;
        public bool ZBufferEnable;
        public bool ZBufferWriteEnable;
        public Compare ZBufferFunction;
        public Blend SourceBlend;
        public Blend DestinationBlend;
        public FillMode FillMode;
        public bool AlphaBlendEnable;
    }

    public class Transforms {
        public Matrix View;
        public Matrix Projection;
        public Matrix World;
    }

    public class Texture : IDisposable {
        public void Dispose() { }
    }

    public static class TextureLoader {
        // Reads and decodes the image file; a file that is missing or no image throws DirectXException.
        public static Texture FromFile(Device device, string srcFile) {
            try {
                // Any image that System.Drawing can decode passes here. A DDS file, which the real
                // loader reads, throws instead.
                using (Stream s = File.OpenRead(srcFile))
                using (Image.FromStream(s))
                    return new Texture();
            } catch (Exception e) {
                throw new DirectXException("Texture can't be loaded: " + srcFile, e);
            }
        }
    }

    public class VertexBuffer {
        private Array data;

        /// <summary>
        /// The arguments are ignored and nothing is allocated. The real constructor creates a
        /// buffer for numVerts vertices.
        /// </summary>
        public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage,
                            VertexFormats vertexFormat, Pool pool) {
        }

        // Raised when a lost device recreates the buffer; this device is never lost.
        public event EventHandler Created { add { } remove { } }

        public void SetData(object data, int lockAtOffset, LockFlags flags) {
            this.data = (Array)data;
        }

        // The vertices that SetData was given.
        public Array Data {
            get { return data; }
        }
    }

    public class Device {
        private readonly VertexBuffer[] streams = new VertexBuffer[16];

        /// <summary>
        /// Nothing is built from the window or parameters here. The real constructor creates a
        /// device on that adapter and throws when it cannot.
        /// </summary>
        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags,
                      PresentParameters presentationParameters) {
        }

        // Raised after a lost device is reset; this device is never lost.
        public event EventHandler DeviceReset { add { } remove { } }

        public RenderStates RenderState { get; } = new RenderStates();
        public Transforms Transform { get; } = new Transforms();
        public VertexFormats VertexFormat { get; set; }

        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil) { }
        public void BeginScene() { }
        public void EndScene() { }
        public void Present() { }
        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount) { }

        public void SetTexture(int stage, Texture texture) { }

        public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes) {
            streams[streamNumber] = streamData;
        }

        public VertexBuffer GetStreamSource(int streamNumber) {
            return streams[streamNumber];
        }
    }
}
