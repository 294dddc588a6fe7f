/*
 * Declares a contract that exposes only a read-only Disabled flag.
 */
using UnityEngine;

public interface IRandomOffsetParent
{
    bool Disabled { get; }
}
