/*
 * Orders entries by key with ordinal comparison, so "Btn" sorts before "arrow" because uppercase
 * letters have lower code points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ReferenceCollectorDataComparer : IComparer<ReferenceCollectorData>
{
    public int Compare(ReferenceCollectorData x, ReferenceCollectorData y)
    {
        return string.Compare(x.key, y.key, StringComparison.Ordinal);
    }
}
