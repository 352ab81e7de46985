using System;
using System.Collections.Generic;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// A tutorial scene and the dialogs shown in it, in list order.
    /// </summary>
    [Serializable]
    public class TutorialScene : BaseObject
    {
        public List<TaskDialog> Dialogs;
    }
}
