using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class WeightedBag  
{
    // One generator for every pick, so picks in quick succession draw apart.
    static readonly System.Random rand = new System.Random();

    /// <summary>
    /// Apply a weighted distribution to a sequence and pick a random element with the given distribution.
    /// Theoretically, running this function 100,000 times on a sequence of {A, B, C, D} with weights
    /// { 50, 40, 9, 1 } respectively, you should get around { 50000, 40000, 9000, 1000 } returns respectively for A, B, C, and D.
    /// </summary>
    /// <param name="sequence"> Sequence to do weighted random selection on.</param>
    /// <param name="weightSelector"> Function to return the weight of an element in the sequence.</param>
    /// <typeparam name="T"> Any type.</typeparam>
    /// <returns> Returns one element of the sequence randomly selected by weight.</returns>
    public static T RandomElementByWeight<T>(IEnumerable<T> sequence, Func<T, float> weightSelector)
    {
        // The sequence is enumerated twice, so it must yield the same items each time.
        float totalWeight = sequence.Sum(weightSelector);
        // The weight we are after...
        float itemWeightIndex = (float)rand.NextDouble() * totalWeight;
        float currentWeightIndex = 0;

        foreach (var weightedItem in sequence.Select(weightedItem => new { Value = weightedItem, Weight = weightSelector(weightedItem) }))
        {
            currentWeightIndex += weightedItem.Weight;

            // If we've hit or passed the weight we are after for this item then it's the one we want....
            if (currentWeightIndex >= itemWeightIndex)
                return weightedItem.Value;

        }

        // Reached only for an empty sequence or when rounding stops the sum short of the draw.
        return default(T);
    }
}
