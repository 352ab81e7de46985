/*
 * Unity component whose only entry point, OpenChatWindow, does nothing.
 */
using UnityEngine;

public class ChatController : MonoBehaviour
{
    public void OpenChatWindow() {
    }
}
