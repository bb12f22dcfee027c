/*
 * Two-valued direction flag; Add is 0 and Reduce takes 1 implicitly.
 */
using UnityEngine;

public enum AddOrReduce
{
    Add = 0,
    Reduce,
}
