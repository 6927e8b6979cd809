// Stand-in for the XNA 3.1 graphics members that MonoGame (XNA 4.0 API) no longer has.
// Each member hands on to the MonoGame call that does the same work.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    public enum SaveStateMode { None, SaveState }

    public enum MultiSampleType { None }

    /// <summary>3.1 depth buffer: in MonoGame depth belongs to the back buffer or a render target.</summary>
    public class DepthStencilBuffer
    {
        public DepthStencilBuffer(GraphicsDevice device, int width, int height, DepthFormat format,
                                  MultiSampleType multiSampleType, int multiSampleQuality)
        {
            Format = format;
        }

        public DepthFormat Format { get; private set; }
    }

    /// <summary>3.1 render states, set through MonoGame's state objects.</summary>
    public class RenderState
    {
        readonly GraphicsDevice device;

        public RenderState(GraphicsDevice device) { this.device = device; }

        public bool DepthBufferWriteEnable
        {
            get { return device.DepthStencilState.DepthBufferWriteEnable; }
            set { device.DepthStencilState = value ? DepthStencilState.Default : DepthStencilState.DepthRead; }
        }
    }

    public static class XnaGraphicsExtensions
    {
        static readonly ConditionalWeakTable<GraphicsDevice, RenderTarget2D[]> targets = new ConditionalWeakTable<GraphicsDevice, RenderTarget2D[]>();
        static EffectPass activePass;

        static BlendState ToBlendState(SpriteBlendMode mode)
        {
            if (mode == SpriteBlendMode.Additive) return BlendState.Additive;
            if (mode == SpriteBlendMode.None) return BlendState.Opaque;
            return BlendState.NonPremultiplied;
        }

        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, ToBlendState(blendMode));
        }

        /// <summary>
        /// stateMode is ignored, so device state is not restored at End, unlike XNA 3.1 with
        /// SaveStateMode.SaveState.
        /// </summary>
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            spriteBatch.Begin(sortMode, ToBlendState(blendMode));
        }

        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            spriteBatch.Begin(sortMode, ToBlendState(blendMode), null, null, null, null, transformMatrix);
        }

        /// <summary>
        /// Does nothing in this stub, whereas XNA 3.1 needed Effect.Begin before any pass.
        /// </summary>
        public static void Begin(this Effect effect) { }

        public static void End(this Effect effect) { }

        /// <summary>Sends parameters changed inside a pass to the device.</summary>
        public static void CommitChanges(this Effect effect)
        {
            if (activePass != null) activePass.Apply();
        }

        public static void Begin(this EffectPass pass)
        {
            activePass = pass;
            pass.Apply();
        }

        public static void End(this EffectPass pass) { activePass = null; }

        /// <summary>A MonoGame render target is itself the texture.</summary>
        public static Texture2D GetTexture(this RenderTarget2D target) { return target; }

        /// <summary>3.1 bound targets one index at a time: the bound set is kept and bound at once.</summary>
        public static void SetRenderTarget(this GraphicsDevice device, int index, RenderTarget2D target)
        {
            RenderTarget2D[] bound = targets.GetValue(device, d => new RenderTarget2D[4]);
            bound[index] = target;
            List<RenderTargetBinding> bindings = new List<RenderTargetBinding>();
            for (int i = 0; i < bound.Length && bound[i] != null; i++)
                bindings.Add(new RenderTargetBinding(bound[i]));
            if (bindings.Count == 0) device.SetRenderTarget(null);
            else device.SetRenderTargets(bindings.ToArray());
        }

        public static RenderTarget2D GetRenderTarget(this GraphicsDevice device, int index)
        {
            RenderTarget2D[] bound;
            return targets.TryGetValue(device, out bound) ? bound[index] : null;
        }
    }

    public static class XnaGraphicsProperties
    {
        extension(GraphicsDevice device)
        {
            public DepthStencilBuffer DepthStencilBuffer
            {
                get { return new DepthStencilBuffer(device, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight, device.PresentationParameters.DepthStencilFormat, MultiSampleType.None, 0); }
                // Only null has an effect (depth off); a non-null buffer is ignored, whereas XNA
                // 3.1 would bind it.
                set { if (value == null) device.DepthStencilState = DepthStencilState.None; }
            }

            public RenderState RenderState { get { return new RenderState(device); } }
        }

        extension(PresentationParameters parameters)
        {
            public bool EnableAutoDepthStencil
            {
                get { return parameters.DepthStencilFormat != DepthFormat.None; }
                set { if (!value) parameters.DepthStencilFormat = DepthFormat.None; }
            }
        }

        extension(RenderTarget2D target)
        {
            public MultiSampleType MultiSampleType { get { return MultiSampleType.None; } }

            public int MultiSampleQuality { get { return 0; } }
        }

        extension(BufferUsage)
        {
            public static BufferUsage Points { get { return BufferUsage.WriteOnly; } }
        }
    }
}
