/*
 * Static helpers for 2D angles, direction vectors, and random numbers and colours, all drawing on
 * one shared Random, plus a plain holder for message-box request data. Angles count clockwise from
 * straight up (negative Y), in radians, except in WrapAngle360.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Homeless
{
    static class MyMath
    {
        /// <summary>
        /// Atan2(X, -Y) measures from up, so (0,-1) gives 0 and (1,0) gives π/2.
        /// </summary>
        public static float GetAngle(Vector2 Vector) {
            return (float)Math.Atan2(Vector.X, -Vector.Y);
        }

        /// <summary>
        /// Inverse of GetAngle: 0 gives (0,-1).
        /// </summary>
        public static Vector2 GetVector(float Angle) {
            return new Vector2((float)Math.Sin(Angle), -(float)Math.Cos(Angle));
        }

        public static Vector2 PointTo(Vector2 Source, Vector2 Target) {
            Target -= Source;
            Target.Normalize(); // Direction Vector
            return Target;
        }

        static Random randomize = new Random();

        /// <summary>
        /// Max is inclusive, so (1,6) can return 6.
        /// </summary>
        public static int GetRandomInteger(int Min, int Max) {
            return randomize.Next(Min, Max + 1);
        }
        public static double GetRandomDouble() {
            return randomize.NextDouble();
        }

        public static float GetRandomFloat(float a, float b) {
            return MathHelper.Lerp(a, b, (float)randomize.NextDouble());
        }


        /// <summary>
        /// Works in degrees and shifts only once, so input must lie in -360 to 720: -30 gives 330,
        /// 400 gives 40.
        /// </summary>
        public static float WrapAngle360(float angle) { // Wraps Angle To Be From 0 - 359
            if (angle < 0) angle += 360;
            if (angle >= 360) angle -= 360;
            return angle;
        }


        /// <summary>
        /// Steps at most turnSpeed the shorter way round: from 3.0 towards -3.0 the difference -6.0
        /// wraps to about 0.28, so it moves forward through π.
        /// </summary>
        public static float Turn(float currentAngle, float desiredAngle, float turnSpeed) {
            float difference = MathHelper.WrapAngle(desiredAngle - currentAngle);

            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            return MathHelper.WrapAngle(currentAngle + difference);
        }

        public static Color Color_Pastel() {
            // Each channel is 128 to 255.
            return new Color((byte)randomize.Next(128, 256), (byte)randomize.Next(128, 256), (byte)randomize.Next(128, 256));
        }

        public static Color Color_All() {
            return new Color((byte)randomize.Next(0, 256), (byte)randomize.Next(0, 256), (byte)randomize.Next(0, 256));
        }
    }

    class error {

        public PlayerIndex Player;
        public bool Requested;
        public bool Show;
        public bool No_Load;
        public IAsyncResult Result;
        public string Title;
        public string Text;
        public List<string> Buttons;
        public Microsoft.Xna.Framework.GamerServices.MessageBoxIcon Alert;


    }
}
