/*
 * Numeric helpers for the curve code: float constants for angles, tolerances and common roots, and
 * small functions for rounding, absolute value, powers, clamping, angle wrapping, min and max over
 * several values, parity and sign. Most are extension methods on int, float or double that return
 * a new value and change nothing. Rounding, flooring and random numbers are passed to
 * UnityEngine.Mathf and UnityEngine.Random.
 */
using UnityEngine;

namespace Math {
    /// <summary>
    /// Utility for Math hackery
    ///
    /// Note to programmers: Please include a degrees and radian equivalent to the class
    /// Also, we cannot shadow parameter names if they are the same as the class extension name 
    /// Unity / Google recommends only using degrees.
    /// </summary>
    public static class MathUtil {
        public const float PI = 3.14159265f;
        public const float TWO_PI = 6.28318531f;
        public const float HALF_PI = 1.57079633f;
        public const float QUARTER_PI = 0.78539816f;

        /// <summary>
        /// Half of int.MinValue and half of int.MaxValue rounded down, so the sum of any two values
        /// in this range still fits in an int.
        /// </summary>
        public const int HALF_MIN_INT = -1073741824;
        public const int HALF_MAX_INT = 1073741823;

        public const float DEG_TO_RAD = 0.017453292f;
        public const float RAD_TO_DEG = 57.295776f;

        /// <summary>
        /// EPSILON is the bound of IsEqualZeroWithEpsilon, and SMALL_EPSILON is both the stopping
        /// width and the probe offset of the bisection in Curve2D.getClosestPointInRange.
        /// </summary>
        public const float LARGE_EPSILON = 0.001f;
        public const float EPSILON = 0.00001f;
        public const float SMALL_EPSILON = 0.0000001f;

        public const float ONE_PLUS_EPSILON = 1.00001f;
        public const float ONE_MINUS_EPSILON = 0.99999f;

        public const float ONE_HALF = 0.5f;
        public const float ONE_THIRD = 0.333333333333333333f;
        public const float ONE_QUARTER = 0.25f;
        public const float TWO_THIRDS = 0.666666666666666667f;

        // Precomputing these values as late as possible is very useful given speeds of today's hardware.
        public static readonly float SQRT1_2 = Mathf.Sqrt(0.5f);
        /// <summary>
        /// Static readonly rather than const because Mathf.Sqrt runs when the type initialises, so
        /// these cannot be used where C# requires a constant. SQRT1_2 and SQRT_1_2 hold the same
        /// value.
        /// </summary>
        public static readonly float SQRT_2 = Mathf.Sqrt(2f);
        public static readonly float SQRT_1_2 = Mathf.Sqrt(0.5f);
        public static readonly float SQRT_3 = Mathf.Sqrt(3f);
        public static readonly float HALF_SQRT_3 = SQRT_3 / 2f;

        /// <summary>
        /// Returns true if the value given on [-MathUtil.EPSILON, MathUtil.EPSILON]
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsEqualZeroWithEpsilon(this float val) {
            // Both bounds are inclusive; NaN fails both comparisons and gives false.
            return val <= EPSILON && val >= -EPSILON;
        }

        /// <summary>
        /// Simple Random Number between 0 and 1.
        /// </summary>
        /// <returns>Random number between 0 and 1</returns>
        public static float Rand() {
            // also can change the generarion method if it seems it matters for the future
            return UnityEngine.Random.Range(0f, 1f);
        }

        /// <summary>
        /// RAND WITH RANGE 0 and val
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float RandUpto(this float value) {
            // Draws from Unity's shared generator, as Rand does, so seeding UnityEngine.Random
            // affects both.
            return UnityEngine.Random.Range(0f, value);
        }

        /// <param name="val">Floating point value that is to be rounded to the nearest whole number</param>
        /// <returns>The rounded value</returns>
        public static float Round(this float val) {
            // Mathf.Round sends halves to the even neighbour: 2.5 gives 2 and 3.5 gives 4.
            return Mathf.Round(val);
        }

        /// <param name="val">Floating point value that is to be rounded to the nearest whole number</param>
        /// <returns>The rounded value in terms of Integer</returns>
        public static int RoundToInt(this float val) {
            return Mathf.RoundToInt(val);
        }

        public static int AbsCopy(this int val) {
            // Negating int.MinValue overflows; in the default unchecked context it wraps, and the
            // result is still int.MinValue.
            return (val < 0) ? -val : val;
        }

        public static float AbsCopy(this float val) {
            // -0.0 is not below zero, so it is returned unchanged.
            return (val < 0) ? -val : val;
        }

        public static float Floor(this float val) {
            return Mathf.Floor(val);
        }

        public static int FloorToInt(this float val) {
            return Mathf.FloorToInt(val);
        }

        public static float Ceil(this float val) {
            return Mathf.Ceil(val);
        }

        public static int CeilToInt(this float val) {
            return Mathf.CeilToInt(val);
        }

        public static int Square(this int value) {
            // Wraps silently on overflow in an unchecked context; 50000 squared already exceeds
            // int.MaxValue.
            return value * value;
        }

        public static float Square(this float value) {
            return value * value;
        }

        public static double Square(this double value) {
            return value *value;
        }

        public static int Cube(this int value) {
            return value * value * value;
        }

        public static float Cube(this float value) {
            return value * value * value;
        }

        public static double Cube(this double value) {
            return value * value * value;
        }

        public static float Sqrt(this float value) {
            return Mathf.Sqrt(value);
        }

        public static float ClampCopy(this float value, float min, float max) {
            // min is tested first, so if min exceeds max, a value below min gives min and any
            // other value gives max. NaN fails both tests and passes through.
            return (value < min) ? min : ((value > max) ? max : value);
        }

        public static int ClampCopy(this int value, int min, int max) {
            return (value < min) ? min : ((value > max) ? max : value);
        }

        public static float Clamp01Copy(this float value) {
            // NaN passes through; every other value lands in [0, 1].
            return (value < 0) ? 0 : ((value > 1) ? 1 : value);
        }

        /// <summary>
        /// Wraps an angle onto [0, 360).
        /// </summary>
        /// <param name="angleDeg">Angle in degrees, [0, 360)</param>
        /// <returns></returns>
        public static float PositiveAngle(this float angleDeg) {
            // C#'s % keeps the sign of the dividend, so -90 stays -90 and is shifted to 270, while
            // 725 becomes 5.
            angleDeg %= 360;
            if (angleDeg < 0) {
                return angleDeg + 360;
            }

            return angleDeg;
        }

        /// <summary>
        /// Wraps an angle onto [-180, 180].
        /// </summary>
        /// <param name="angleDeg">Angle in degrees, [-180, 180.0)</param>
        /// <returns></returns>
        public static float ClampedAngle(this float angleDeg) {
            // Same remainder, then one shift of 360 toward zero: 190 becomes -170 and -190 becomes
            // 170, while exactly 180 and -180 are returned unchanged, so both ends of the range
            // can occur.
            angleDeg %= 360;
            if (angleDeg < -180) {
                angleDeg += 360;
            } else if (angleDeg > 180) {
                angleDeg -= 360;
            }
            return angleDeg;
        }

        /// <summary>
        /// Gets max value from inputs [kind of lackluster performance, but is simple to use]
        /// </summary>
        /// <param name="a"></param>
        /// <param name="others"></param>
        /// <returns></returns>
        public static int Max(int a, params int[] others) {
            // With no extra arguments the result is a. A NaN in others never wins the < test, but
            // a NaN in a is kept.
            int maximum = a;
            for (int i = 0; i < others.Length; ++i) {
                int val = others[i];
                if (maximum < val) {
                    maximum = val;
                }
            }

            return maximum;
        }

        public static float Max(float a, params float[] others) {
            float maximum = a;
            for (int i = 0; i < others.Length; ++i) {
                float val = others[i];
                if (maximum < val) {
                    maximum = val;
                }
            }

            return maximum;
        }

        public static int Min(int a, params int[] others) {
            int minimum = a;
            for (int i = 0; i < others.Length; ++i) {
                int val = others[i];
                if (minimum > val) {
                    minimum = val;
                }
            }

            return minimum;
        }

        public static float Min(float a, params float[] others) {
            float minimum = a;
            for (int i = 0; i < others.Length; ++i) {
                float val = others[i];
                if (minimum > val) {
                    minimum = val;
                }
            }

            return minimum;
        }

        public static float ClampNegativeCopy(this float val) {
            // Gives val when it is at or below zero and 0 otherwise, so the result is never
            // positive.
            return Min(val, 0);
        }

        public static int ClampNegativeCopy(this int val) {
            return Min(val, 0);
        }

        public static float ClampPositiveCopy(this float val) {
            // The mirror of ClampNegativeCopy: the result is never negative.
            return Max(val, 0);
        }

        public static int ClampPositiveCopy(this int val) {
            return Max(val, 0);
        }

        public static int MaxCopy(this int a, params int[] others) {
            // Same as Max and Min, but callable as extension methods; getDefaultPrecision uses the
            // float MinCopy for its cap of 200.
            int maximum = a;
            for (int i = 0; i < others.Length; ++i) {
                int val = others[i];
                if (maximum < val) {
                    maximum = val;
                }
            }

            return maximum;
        }

        public static float MaxCopy(this float a, params float[] others) {
            float maximum = a;
            for (int i = 0; i < others.Length; ++i) {
                float val = others[i];
                if (maximum < val) {
                    maximum = val;
                }
            }

            return maximum;
        }

        public static int MinCopy(this int a, params int[] others) {
            int minimum = a;
            for (int i = 0; i < others.Length; ++i) {
                int val = others[i];
                if (minimum > val) {
                    minimum = val;
                }
            }

            return minimum;
        }

        public static float MinCopy(this float a, params float[] others) {
            float minimum = a;
            for (int i = 0; i < others.Length; ++i) {
                float val = others[i];
                if (minimum > val) {
                    minimum = val;
                }
            }

            return minimum;
        }

        /// <summary>
        /// LOW SPEED, BUT SIMPLICITY OF FUNCTION SEEMS NECESSARY.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsEven(this int value) {
            // Tests the lowest bit, which also holds for negatives in two's complement: -3 & 1 is
            // 1, so -3 is odd.
            return (value & 1) == 0;
        }

        /// <summary>
        /// LOW SPEED, BUT SIMPLICITY OF FUNCTION SEEMS NECESSARY.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsOdd(this int value) {
            return (value & 1) != 0;
        }

        /// <summary>
        /// Returns one for being over zero.
        /// Return negative one if zero or beneath zero.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static float SignMultiplier(this float val) {
            // Zero and NaN both give -1, since neither passes val > 0.
            return val > 0 ? 1 : -1;
        }

        public static int SignMultiplier(this int val) {
            return val > 0 ? 1 : -1;
        }

        public static double SignMultiplier(this double val) {
            return val > 0 ? 1 : -1;
        }
    }
}
