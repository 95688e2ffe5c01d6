using UnityEngine;

namespace Braralio
{
    /// <summary>
    /// Marks a Text whose locale key the overlay loads on each refresh.
    /// </summary>
    public class LocaleText : MonoBehaviour
    {
        public string key;
    }
}
