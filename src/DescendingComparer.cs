/*
 * Reverses float ordering so sorts put the largest value first.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class DescendingComparer : IComparer<float>
{
    public int Compare(float a, float b)
    {
        return b.CompareTo(a);
    }
}
