// Stand-in for the TextMeshPro package (TMPro): only the members the game calls.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text { get; set; } = "";
    }
}
