// Stand-in for an Xbox 360 controller, which these machines do not have. It attaches a virtual
// game controller to MonoGame's bundled SDL2, so that MonoGame's own GamePad reports it as the next
// free pad, and each update copies the keyboard onto it: Enter = Start, Escape = Back, A/B/X/Y =
// those buttons, the arrow keys = the D-pad.
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Homeless
{
    public class VirtualPad : GameComponent
    {
        const string Sdl = "libSDL2-2.0.so.0";
        const int GameControllerType = 2;
        const string Mapping = ",Stand-in pad,a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7,rightstick:b8,leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14,leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5";

        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(Sdl)] static extern Guid SDL_JoystickGetDeviceGUID(int deviceIndex);
        [DllImport(Sdl)] static extern void SDL_JoystickGetGUIDString(Guid guid, StringBuilder text, int size);
        [DllImport(Sdl)] static extern int SDL_GameControllerAddMapping(string mapping);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern void SDL_JoystickUpdate();

        // The Buttons in the order of the mapping's b0 to b14.
        static readonly Buttons[] Mapped = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start, Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };
        static readonly Keys[] Copied = { Keys.Enter, Keys.Escape, Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Up, Keys.Down, Keys.Left, Keys.Right };
        static readonly Buttons[] CopiedTo = { Buttons.Start, Buttons.Back, Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };

        int device;
        IntPtr joystick;
        KeyboardState oldKeys;

        public VirtualPad(Game game) : base(game) { }

        public override void Initialize()
        {
            Attach();
            base.Initialize();
        }

        /// <summary>
        /// Plugs the pad in; GamePad sees it from the next frame.
        /// </summary>
        public void Attach()
        {
            device = SDL_JoystickAttachVirtual(GameControllerType, 6, Mapped.Length, 0);
            StringBuilder guid = new StringBuilder(33);
            SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(device), guid, guid.Capacity);
            SDL_GameControllerAddMapping(guid + Mapping);
            joystick = SDL_JoystickOpen(device);
        }

        /// <summary>
        /// Unplugs the pad.
        /// </summary>
        public void Detach()
        {
            SDL_JoystickClose(joystick);
            SDL_JoystickDetachVirtual(device);
        }

        /// <summary>
        /// Presses or releases a button; GamePad sees it from the next update, even one that a slow
        /// frame runs without reading SDL's events.
        /// </summary>
        public void Set(Buttons button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, Array.IndexOf(Mapped, button), (byte)(down ? 1 : 0));
            SDL_JoystickUpdate();
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            for (int a = 0; a < Copied.Length; a++)
            {
                if (keys.IsKeyDown(Copied[a]) != oldKeys.IsKeyDown(Copied[a])) Set(CopiedTo[a], keys.IsKeyDown(Copied[a]));
            }
            oldKeys = keys;
            base.Update(gameTime);
        }
    }
}
