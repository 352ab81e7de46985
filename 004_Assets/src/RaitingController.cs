/*
 * Button target that opens the rating window and initializes it.
 */
using UnityEngine;

public class RaitingController : MonoBehaviour
{
    public void OpenRaitingWindow() {
        WindowsStorage.ShowWindow<WindowRatingController>(false).init();
    }
}
