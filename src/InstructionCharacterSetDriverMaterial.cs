/*
 * Visual-scripting instruction that assigns a configured PhysicsMaterial to a character's driver
 * object by writing its field named m_Material through reflection. A missing object, Character
 * component or driver ends it without change.
 */
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;

[System.Serializable]
[Title("Character/Set Driver Material")]
[Description("Changes the Physics Material used by Character Driver")]
[Category("Character/Physics")]
[Parameter("Character", "Character to modify")]
[Parameter("Material", "Physics Material to assign")]
public class InstructionCharacterSetDriverMaterial : Instruction
{
    [SerializeField] private PropertyGetGameObject m_Character = new PropertyGetGameObject();
    [SerializeField] private PhysicsMaterial m_Material;

    protected override Task Run(Args args)
    {
        GameObject characterObj = m_Character.Get(args);
        if (characterObj == null) return DefaultResult;

        Character character = characterObj.GetComponent<Character>();
        if (character == null) return DefaultResult;

        // Driverオブジェクトを取得
        object driver = character.Driver;
        if (driver == null) return DefaultResult;

        // 【重要】リフレクションを使って private フィールド "m_Material" を強制的に書き換える
        FieldInfo field = driver.GetType().GetField("m_Material", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
        // If no such field is found, nothing is written.
        if (field != null)
        {
            // A null m_Material is written as is.
            field.SetValue(driver, m_Material);
        }

        return DefaultResult;
    }
}
