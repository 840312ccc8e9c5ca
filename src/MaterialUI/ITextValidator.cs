using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    /// <summary>
    /// Interface for all validator scripts.
    /// </summary>
    public interface ITextValidator
    {
        /// <summary>
        /// Init receives the MaterialInputField whose text IsTextValid is expected to check.
        /// </summary>
        void Init(MaterialInputField materialInputField);
        bool IsTextValid();
    }
}
