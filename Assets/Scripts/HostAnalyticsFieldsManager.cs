/*
 * Holds inspector-assigned references for the host analytics panel. Each statistic pairs a
 * TextMeshPro label for its value with an Image for its loading indicator. It has no methods, only
 * these references.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class HostAnalyticsFieldsManager : MonoBehaviour
{
    //pubic manages analytics fields

    public TextMeshProUGUI numberOfJoins_Text;
    public Image numberOfJoinsLoading_image;

    public TextMeshProUGUI totalTimeSpent_Text;
    public Image totalTimeSpentLoading_image;

    public TextMeshProUGUI uniqueUsers_Text;
    public Image uniqueUsersLoading_image;

    public TextMeshProUGUI peakCCU_Text;
    public Image peakCCULoading_image;

    public TextMeshProUGUI peakCCUlast24hrs_Text;
    public Image peakCCUlast24hrsLoading_image;

    public TextMeshProUGUI timeSpentEditing_Text;
    public Image totalTimeSpentEditingLoading_image;

    public TextMeshProUGUI imageSlotPressed_Text;
    public Image imageSlotPressedLoading_image;



}
