/*
 * Declares a contract that exposes only a read-only float Height.
 */
using UnityEngine;

public interface IParentWithHeight
{
    float Height { get; }
}
