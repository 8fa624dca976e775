/*
 * Tracks whether save data has unsaved changes and whether a write is running, so a new write
 * starts only when needed.
 */
using UnityEngine;

namespace ObriTro {
    public class SaveDataVariables {
        bool _isDirty;
        bool _isWriting;
        
        public SaveDataVariables () {}
        public bool ShouldWrite () {return _isDirty && !_isWriting;}
        public bool MarkDirty () {return _isDirty = true;}
        /// <summary>
        /// Clearing the dirty flag at the start means changes made during the write set it again
        /// and trigger a later write.
        /// </summary>
        public void StartWriting () {_isWriting = true;  _isDirty = false;}
        public void EndWritting () {_isWriting = false;}
    }
}
