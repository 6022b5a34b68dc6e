// Stand-in for UnityEngine.UI's Shadow and Outline mesh effects: they hold their settings (nothing is drawn).
namespace UnityEngine.UI
{
    public class Shadow : EventSystems.UIBehaviour
    {
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
    }

    public class Outline : Shadow { }
}
