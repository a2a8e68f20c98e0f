// Stand-in for the Xbox controller, which these machines do not have: when SCALE_VIRTUAL_PAD is set,
// a virtual game controller is plugged in through SDL2 before MonoGame starts, so GamePad reports
// PlayerIndex.One connected. Nothing presses its buttons: the keyboard drives the game through
// CLASS_GAMEPAD's own key map.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Scale.Stubs
{
    internal static class VirtualController
    {
        private const string SDL = "libSDL2-2.0.so.0";
        private const uint SDL_INIT_JOYSTICK = 0x200;
        private const uint SDL_INIT_GAMECONTROLLER = 0x2000;
        private const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;
        private const int AXES = 6, BUTTONS = 15, TRIGGER_LEFT = 4, TRIGGER_RIGHT = 5;

        [DllImport(SDL)] private static extern int SDL_InitSubSystem(uint flags);
        [DllImport(SDL)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SDL)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [ModuleInitializer]
        internal static void PlugIn()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SCALE_VIRTUAL_PAD")))
                return;
            SDL_InitSubSystem(SDL_INIT_JOYSTICK | SDL_INIT_GAMECONTROLLER);
            int index = SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, AXES, BUTTONS, 0);
            IntPtr joystick = SDL_JoystickOpen(index);
            // Triggers rest at the bottom of their range, or they read half pressed.
            SDL_JoystickSetVirtualAxis(joystick, TRIGGER_LEFT, short.MinValue);
            SDL_JoystickSetVirtualAxis(joystick, TRIGGER_RIGHT, short.MinValue);
        }
    }
}
