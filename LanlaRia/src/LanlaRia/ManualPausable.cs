/*
 * Base for behaviours that carry an IsPaused flag, which other code sets and reads.
 */
using UnityEngine;
namespace LanlaRia
{
    public abstract class ManualPausable :MonoBehaviour
    {
        public bool IsPaused
        {
            get;
            set;
        }
    }
}
