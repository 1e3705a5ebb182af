/*
 * Reads 2048 samples of the clip at the position matching MyTime.time and reduces them to numTiers
 * values. The result is a list of two lists: the first holds the tier values and the second stays
 * empty. Both are empty when GetData fails.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MathNet.Numerics;
using MathNet.Numerics.Transformations;

public class FFTUtil : MonoBehaviour {

    private static RealFourierTransformation rft = new RealFourierTransformation(TransformationConvention.Default);
    private static int sampleSize = 2048;

    public static List<List<double>> GetFFT(AudioClip clip, int numTiers) {

        float[] sampleData = new float[sampleSize];
        List<double> curValues = new List<double>();
        List<double> curValues2 = new List<double>();
        // The sample position is the fraction of the clip elapsed times its sample count. For
        // example, 30 s into a 120 s clip of 4,800,000 samples gives 1,200,000.
        int samplePos = (int)(MyTime.time / clip.length * clip.samples);
        if (clip.GetData(sampleData, samplePos)) {

            double[] doubleSamples = Array.ConvertAll(sampleData, x => (double)x);
            double[] realPart, imagPart;
            rft.TransformForward(doubleSamples, out realPart, out imagPart);

            double[] curValues_temp = new double[numTiers];
            int freqInterval = realPart.Length / numTiers;

            // freqInterval is the number of samples per tier. For example, 2048 samples over 8
            // tiers gives 256.
            freqInterval = doubleSamples.Length / numTiers;
            GetCurValues(ref curValues_temp, doubleSamples, numTiers, freqInterval);

            curValues.AddRange(curValues_temp);
        }

        List<List<double>> avgValues = new List<List<double>>();
        avgValues.Add(curValues);
        avgValues.Add(curValues2);
        return avgValues;
    }

    /// <summary>
    /// Each tier sums its band of samples, each weighted by its 1-based index. It divides the sum
    /// by the total count of samples consumed so far, not just this band, and stores ten times the
    /// absolute value. Samples past numTiers times fInterval are not read.
    /// </summary>
    private static void GetCurValues(ref double[] curValues, double[] dsamples, int numTiers, int fInterval) {

        int idx1 = 0;
        int idx2 = 0;

        for (int i = 0; i < numTiers; i++) {
            double lowVal = 0;
            int max = (i + 1) * fInterval;
            for (long j = idx1; j < max; j++) {
                lowVal += dsamples[idx2] * (idx2 + 1);
                idx2++;

            }
            idx1 = max;

            lowVal /= (idx2);
            curValues[i] = Math.Abs(lowVal*10);
        }
    }
}
