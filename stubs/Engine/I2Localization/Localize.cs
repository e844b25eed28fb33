// Stand-in for the I2 Localization plug-in's Localize component: remembers its term and shows the
// translation (here always the term itself, as no term source ships) in the Text beside it.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string Term { get; private set; }

        public void SetTerm(string primary)
        {
            SetTerm(primary, null);
        }

        public void SetTerm(string primary, string secondary)
        {
            if (primary != null)
                Term = primary;
            Text label = GetComponent<Text>();
            if (label != null && Term != null)
                label.text = ScriptLocalization.Get(Term);
        }
    }
}
