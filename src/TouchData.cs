using UnityEngine;

/// <summary>
/// Represents the state of a touch on a touchscreen.
/// </summary>
public struct TouchData
{
    /// <summary>
    /// As a struct, each assignment copies every field; editing a copy leaves the original
    /// unchanged.
    /// </summary>
    public Vector2 position;
    public Vector2 delta;
    public Vector2 rawPosition;
    public Vector2 rawDelta;
    public float deltaTime;
    public float pressure;
    public int fingerId;
    public TouchPhase phase;
    public TouchType type;
}
