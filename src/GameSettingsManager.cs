using UnityEngine;

public class GameSettingsManager : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Runs every frame so a resized window is pulled back to 16:9.
    /// </summary>
    private void Update()
    {
        // Continuously check if resolution needs to be re-applied
        CheckAndSetResolution();
    }

    private void SetResolution()
    {
        int width = Screen.width;
        // Height comes from width, so 1920 wide gives 1080, and the window only ever grows or
        // shrinks in height.
        int height = (int)(width / (16f / 9f)); // Calculate height for 16:9 aspect ratio

        // Set resolution, keeping the current full-screen or windowed mode
        Screen.SetResolution(width, height, Screen.fullScreenMode);
    }

    private void CheckAndSetResolution()
    {
        // Check if the current resolution is not 16:9
        if (Mathf.Abs((float)Screen.width / Screen.height - (16f / 9f)) > 0.01f)
        {
            // Re-apply resolution if it's not 16:9
            SetResolution();
        }
    }
}
