/*
 * Declares a TCamera subclass that adds no members of its own.
 */
using GameCreator.Runtime.Cameras;
using UnityEngine;

namespace Evtavo.Utility.EditorEK
{
    [AddComponentMenu("")]
    public class DummyCamera : TCamera
    {
    }
}
