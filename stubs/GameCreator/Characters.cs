// Stand-in for Game Creator 2's characters and cameras (GameCreator.Runtime.Characters, .Cameras): a
// Character with its driver, and the abstract base of camera components.
using UnityEngine;

namespace GameCreator.Runtime.Characters
{
    public class Character : MonoBehaviour
    {
        public CharacterDriver Driver { get; } = new CharacterDriver();
    }

    public class CharacterDriver
    {
        [SerializeField] private PhysicsMaterial m_Material;

        public PhysicsMaterial Material => m_Material;
    }
}

namespace GameCreator.Runtime.Cameras
{
    public abstract class TCamera : MonoBehaviour
    {
    }
}
