/*
 * Integrates y' = -0.1y from x = 0 to 20 in steps of 1 with Euler's method, printing x, y, y', the
 * final sub-step size and the sub-step count for each step. For every step, Main doubles the
 * sub-step count until the n and 2n sub-step results agree to a relative 0.001, then carries the
 * finer result into the next step.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace ConsoleApplication2
{
    [StandardModule]
    internal sealed class Module1
    {
        /// <summary>
        /// F ignores x, so the x values computed in Main change no result; it returns a boxed
        /// double, hence the late-bound Operators calls.
        /// </summary>
        public static object F(double x, double y)
        {
            return -0.1 * y;
        }

        [STAThread]
        public static void Main()
        {
            double dEps;
            double dStep;
            int iMax;
            int i;
            double dX;
            double dX0 = 0.0;
            double dTempPreV, dTempV;
            double dY0 = 1.0;

            dX = 20.0;
            dStep = 1.0;
            iMax = checked((int)Math.Round((dX - dX0) / dStep));
            dEps = 0.001;
            dX = dX0;
            dTempV = dY0;
            Console.WriteLine(" x      y     y'     h/2n     2n");
            Console.WriteLine("---------------------------------");
            Console.WriteLine("{0}          {1:f4} {2:E1}", dX0, dY0, F(dX0, dY0));
            for (i = 1; i <= iMax; i++)
            {
                int n = 1;
                double R;

                // Both estimates restart from the last accepted y. For i = 1: n = 1 gives 0.9 vs
                // 0.9025 (0.28%), n = 2 gives 0.9025 vs 0.9037 (0.13%), n = 4 gives 0.9037 vs
                // 0.9043 (0.06%), so the loop ends with n = 8.
                do
                {
                    dTempPreV = dTempV;
                    R = dTempV;
                    for (int s = 0; s <= n - 1; s++)
                    {
                        dX = dX0 + (i - s) * dStep + (dStep / n) * s;
                        dTempPreV = Conversions.ToDouble(Operators.AddObject(dTempPreV, Operators.MultiplyObject(dStep / n, F(dX, dTempPreV))));
                    }
                    // Runs 2n sub-steps of h/(2n), so each half-step estimate reaches x.
                    for (int s = 0; s <= 2 * n - 1; s++)
                    {
                        dX = dX0 + (i - s) * dStep + (dStep / 2.0) / n * s;
                        R = Conversions.ToDouble(Operators.AddObject(R, Operators.MultiplyObject(dStep / 2.0 / n, F(dX, R))));
                    }
                    n = checked(n * 2);
                }
                while (Math.Abs((R - dTempPreV) / dTempPreV) >= dEps);
                // n has already been doubled, so it is the 2n sub-step count that gave R.
                Console.WriteLine("{0}          {1:f4} {2:E1}  {3:E1}   {4}", dX0 + i * dStep, R, F(dX, R), dStep / n, n);
                dX = dX0 + i * dStep;
                dTempV = R;
            }
            Console.ReadLine();
        }
    }
}
