/*
 * Spawns the assigned prefab as a child when play starts. It then points the spawned object's root
 * script back at this object and hands down this object's draw manager.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class Script_SpriteStudio_ControlPrefab : MonoBehaviour
{
    public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;
    public Object PrefabUnderControl;

    // Use this for initialization
    void Start()
    {
        if (null != PrefabUnderControl)
        {
            // PrefabUnderControl must be a GameObject, since the cast throws otherwise; a null
            // result skips all linking.
            GameObject ObjectCreate = Library_SpriteStudio.Miscellaneousness.Asset.PrefabInstantiateChild(gameObject, (GameObject)PrefabUnderControl, null, false);
            if (null != ObjectCreate)
            {
                Script_SpriteStudio_Root ScriptRoot = ObjectCreate.GetComponent<Script_SpriteStudio_Root>();
                if (null != ScriptRoot)
                {       // ※イベント起動されるように子に親をリンクする(インスタンスの扱い上の問題)
                    ScriptRoot.InstanceGameObjectControl = gameObject;
                    // A draw manager already set on the spawned root is kept; only an empty one is
                    // filled from this object.
                    if (null == ScriptRoot.InstanceManagerDraw)
                    {       // 親から描画管理クラスのインスタンスを降ろす
                        ScriptRoot.InstanceManagerDraw = InstanceManagerDraw;
                    }
                }
            }
        }
    }
}
