/*
 * Plain holder for a position, rotation and scale, set together in the constructor.
 */
using UnityEngine;

public class TransformData
{
    private Vector3 _position;
    private Vector3 _rotation;
    private Vector3 _scale;

    /// <summary>
    /// Vector3 is a struct, so each getter returns a copy; assign a whole vector to change one.
    /// </summary>
    public Vector3 position
    {
        get { return _position; }
        set { _position = value; }
    }

    public Vector3 rotation
    {
        get { return _rotation; }
        set { _rotation = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    public TransformData(Vector3 position, Vector3 rotation, Vector3 scale)
    {
        _position = position;
        _rotation = rotation;
        _scale = scale;
    }
}
