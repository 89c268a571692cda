/*
 * Groups a content RectTransform, a file-name InputField and a save Button as one serializable
 * value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FlightRecorderPlugin
{
    [Serializable]
    public struct LoadFlightStructure
    {
        public RectTransform _saveFileContent;
        public InputField _fileNameInput;
        public Button _saveFileNameButton;
    }
}
