/*
 * Fills a room offer button with the room's icons and cost, and toggles whether it can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RoomButton : MonoBehaviour
{
    [SerializeField] private Image iconImage;
    [SerializeField] private Image centerIconImage;
    [SerializeField] private TMP_Text costText;
    public Button btn;

    public void SetupRoomButton(RoomConfig room)
    {
        iconImage.sprite = room.icon;
        
        centerIconImage.sprite = room.centerIcon;
        
        
        // The cost label is optional; without it, only the icons are set.
        if (costText != null)
        {
            costText.text = room.cost.ToString();
        }
    }

    public void SetupRoomButton(RoomConfig room, int addScore)
    {
        iconImage.sprite = room.icon;
        
        centerIconImage.sprite = room.centerIcon;

        if (costText != null)
        {
            // Shows the charged cost, with a plus sign for gains: cost -5 with addScore 2 shows
            // -3, cost 1 with addScore 2 shows +3, and a total of 0 shows 0.
            int cost = room.cost + addScore;
            costText.text = cost > 0 ? $"+{cost}" : cost.ToString();
        }
    }

    public void SetInactive(){
        btn.interactable = false;
    }

    public void SetActive(){
        btn.interactable = true;
    }
}
