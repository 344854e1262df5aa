/*
 * Holds optional Cinemachine cameras for the neighbouring left, top, right and bottom views; any
 * of them may be left unset.
 */
using JetBrains.Annotations;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

public class CameraNavigation : MonoBehaviour
{
    [CanBeNull] public CinemachineCamera left;


    [CanBeNull] public CinemachineCamera top;

    [CanBeNull] public CinemachineCamera right;

    [CanBeNull] public CinemachineCamera bottom;
}
