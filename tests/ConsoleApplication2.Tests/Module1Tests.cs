/*
 * Runs Module1.Main end to end with console output captured and a single newline as input. The
 * invariant culture fixes the decimal and exponent formats that the expected strings rely on. The
 * finally block restores the original writer, reader and culture so a failing Main cannot leak
 * redirected console state into other tests.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace ConsoleApplication2.Tests
{
    public class Module1Tests
    {
        [Fact]
        public void MainPrintsTheEulerTableAndWaitsForEnter()
        {
            TextWriter oldOut = Console.Out;
            TextReader oldIn = Console.In;
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            StringWriter output = new StringWriter();
            // Supplies the one Enter that Main reads; Peek returning -1 afterwards proves it was
            // consumed.
            StringReader input = new StringReader(Environment.NewLine);
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                Console.SetOut(output);
                Console.SetIn(input);
                Module1.Main();
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetIn(oldIn);
                Thread.CurrentThread.CurrentCulture = oldCulture;
            }

            // RemoveEmptyEntries discards blank lines, so indexes 2, 3 and 22 land on the x = 0
            // row, the first step and the last step.
            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Two header lines, the x = 0 row and one row for each of the 20 steps.
            Assert.Equal(23, lines.Length);
            Assert.Equal("0          1.0000 -1.0E-001", lines[2]);
            Assert.Equal("1          0.9043 -9.0E-002  1.3E-001   8", lines[3]);
            Assert.Equal("20          0.1336 -1.3E-002  1.3E-001   8", lines[22]);
            // The Enter was read.
            Assert.Equal(-1, input.Peek());
        }
    }
}
