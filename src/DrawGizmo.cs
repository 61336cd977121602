/*
 * Draws the battle and lobby fence areas from CommonResources as gizmo rectangles, red for battle
 * and blue for lobby, each only while its flag is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawGizmo : MonoBehaviour
{
    public bool IsBattle;
    public bool IsLobby;

    private void OnDrawGizmos()
    {
        if (IsBattle)
        {
            Gizmos.color = Color.red;
            // Each fence vector is read as x = left edge, y = right edge, z = bottom edge, w = top
            // edge; these two lines are the bottom and top edges, drawn at z = -1.
            Gizmos.DrawLine(new Vector3(CommonResources.PlayFence.x, CommonResources.PlayFence.z, -1f), new Vector3(CommonResources.PlayFence.y, CommonResources.PlayFence.z, -1f));
            Gizmos.DrawLine(new Vector3(CommonResources.PlayFence.x, CommonResources.PlayFence.w, -1f), new Vector3(CommonResources.PlayFence.y, CommonResources.PlayFence.w, -1f));

            // Left and right edges: x stays fixed while the line runs from z up to w.
            Gizmos.DrawLine(new Vector3(CommonResources.PlayFence.x, CommonResources.PlayFence.z, -1f), new Vector3(CommonResources.PlayFence.x, CommonResources.PlayFence.w, -1f));
            Gizmos.DrawLine(new Vector3(CommonResources.PlayFence.y, CommonResources.PlayFence.z, -1f), new Vector3(CommonResources.PlayFence.y, CommonResources.PlayFence.w, -1f));
        }


        if (IsLobby)
        {
            Gizmos.color = Color.blue;
            // Same four-edge layout as the battle fence, using the lobby bounds.
            Gizmos.DrawLine(new Vector3(CommonResources.LobbyFence.x, CommonResources.LobbyFence.z, -1f), new Vector3(CommonResources.LobbyFence.y, CommonResources.LobbyFence.z, -1f));
            Gizmos.DrawLine(new Vector3(CommonResources.LobbyFence.x, CommonResources.LobbyFence.w, -1f), new Vector3(CommonResources.LobbyFence.y, CommonResources.LobbyFence.w, -1f));

            Gizmos.DrawLine(new Vector3(CommonResources.LobbyFence.x, CommonResources.LobbyFence.z, -1f), new Vector3(CommonResources.LobbyFence.x, CommonResources.LobbyFence.w, -1f));
            Gizmos.DrawLine(new Vector3(CommonResources.LobbyFence.y, CommonResources.LobbyFence.z, -1f), new Vector3(CommonResources.LobbyFence.y, CommonResources.LobbyFence.w, -1f));
        }
    }
}
