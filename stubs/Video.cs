// Stand-in for XNA's video playback (Microsoft.Xna.Framework.Media.Video and VideoPlayer), whose
// DesktopGL versions in MonoGame throw from their constructors. It decodes nothing: a video is its
// size and length, read from a placeholder .xnb by VideoReader, and the player gives a blank frame
// of that size until the length has passed.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        internal GraphicsDevice GraphicsDevice;
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public TimeSpan Duration { get; internal set; }
    }

    public sealed class VideoPlayer
    {
        readonly Stopwatch clock = new Stopwatch();
        Video video;
        Texture2D frame;
        MediaState state = MediaState.Stopped;

        public float Volume { get; set; } = 1;

        public MediaState State
        {
            get
            {
                if (state == MediaState.Playing && clock.Elapsed >= video.Duration) state = MediaState.Stopped;
                return state;
            }
        }

        public void Play(Video video)
        {
            if (video != this.video) frame = null;
            this.video = video;
            clock.Restart();
            state = MediaState.Playing;
        }

        public void Stop()
        {
            state = MediaState.Stopped;
        }

        public Texture2D GetTexture()
        {
            if (frame == null)
            {
                frame = new Texture2D(video.GraphicsDevice, video.Width, video.Height);
                frame.SetData(new Color[video.Width * video.Height]);
            }
            return frame;
        }
    }

    /// <summary>
    /// Reads the placeholder: width and height in pixels and the length in milliseconds, each an
    /// int32.
    /// </summary>
    public sealed class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            IGraphicsDeviceService graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            return new Video
            {
                GraphicsDevice = graphics.GraphicsDevice,
                Width = input.ReadInt32(),
                Height = input.ReadInt32(),
                Duration = TimeSpan.FromMilliseconds(input.ReadInt32())
            };
        }
    }
}
