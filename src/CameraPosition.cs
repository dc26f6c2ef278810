/*
 * Pairs a local position with a transform; Init names the transform, parents it and places it at
 * that offset within the parent.
 */
using UnityEngine;
using Cinemachine;
using DG.Tweening;

/// <summary>
/// Being a struct, copies share the Transform but not the position.
/// </summary>
struct CameraPosition
{
    private Vector3 _position;
    private Transform _xForm;

    public Vector3 Position
    {
        get { return _position; }
        set { _position = value; }
    }
    public Transform XForm
    {
        get { return _xForm; }
        set { _xForm = value; }
    }
    public void Init(string camName, Vector3 pos, Transform transform, Transform parent)
    {
        _position = pos;
        _xForm = transform;
        _xForm.name = camName;
        _xForm.parent = parent;
        _xForm.localPosition = Vector3.zero;
        _xForm.localPosition = _position;
    }
}
