/*
 * Orders raycast hits by ascending distance, treating two hits on the same collider as equal. It
 * is meant for sorting calls that take an IComparer<RaycastHit>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Service
{
    public class HitsSorter : IComparer<RaycastHit>
    {
        public int Compare(RaycastHit a, RaycastHit b)
        {
             if (a.collider == b.collider)
                return 0;

            return a.distance.CompareTo(b.distance);
        }
    }
}
