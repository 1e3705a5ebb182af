// Stand-in for the transform API of the old MathNet.Numerics (2.x), which the MathNet.Numerics that
// NuGet serves no longer has: it hands the transform on to MathNet.Numerics.IntegralTransforms.
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace MathNet.Numerics.Transformations
{
    public enum TransformationConvention
    {
        Default
    }

    public class RealFourierTransformation
    {
        private readonly TransformationConvention convention;

        public RealFourierTransformation(TransformationConvention convention)
        {
            this.convention = convention;
        }

        /// <summary>
        /// Forward transform of real samples; the real and imaginary parts come back as two arrays
        /// as long as the input.
        /// </summary>
        public void TransformForward(double[] samples, out double[] fftReal, out double[] fftImag)
        {
            Complex[] data = new Complex[samples.Length];
            for (int i = 0; i < samples.Length; i++)
                data[i] = new Complex(samples[i], 0);
            Fourier.Forward(data, FourierOptions.Default);
            fftReal = new double[data.Length];
            fftImag = new double[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                fftReal[i] = data[i].Real;
                fftImag[i] = data[i].Imaginary;
            }
        }
    }
}
