/*
 * Shuffles an array in place by Fisher–Yates, swapping each slot from the end with a random slot
 * at or before it.
 */
using System;
using System.Security.Cryptography;

internal static class RandomExtensions
{
    public static void Shuffle<T>(this Random rng, T[] array)
    {
        int n = array.Length;
        while (n > 1)
        {
            int k = rng.Next(n--);
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }
}
