/*
 * ScriptableObject asset that holds one editable string, shared by every component referencing the
 * asset; it starts empty and is edited in a multi-line text box.
 */
using UnityEngine;

namespace RoboRyanTron.Unite2017.Variables
{
    [CreateAssetMenu(
        fileName = "StringVariable",
        menuName = "CalsaLio/Utils/StringVariable")]
    public class StringVariable : ScriptableObject
    {
        #region Public properties

        public string Value
        {
            get => value;
            set { this.value = value; }
        }

        #endregion
        
        #region Private properties

        [SerializeField][TextArea(1, 5)] private string value = string.Empty;
        
        #endregion
    }
}
