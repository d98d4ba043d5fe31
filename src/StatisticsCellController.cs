/*
 * Table cell that keeps its value label in sync with one tracked statistic every frame, including
 * in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StatisticsCellController : MonoBehaviour
{
    [HideInInspector]
    public tk2dTextMesh titleLabel;
    [HideInInspector]
    public tk2dTextMesh valueLabel;
    [HideInInspector]
    public tk2dSprite backgroundSprite;
    [HideInInspector]
    public Color oddColorBackgroundTint;
    [HideInInspector]
    public Color evenColorBackgroundTint;
    [HideInInspector]
    public Color headerColorBackgroundTint;

    public string title;
    public Statistic tracked;

    public int index = 1;

    void Update() {

        // The label is written only when the text differs. A statistic the controller doesn't know
        // yields an empty string.
        if (valueLabel.text != Singleton<StatisticsController>.Instance.GetStatValue(tracked)) {
            valueLabel.text = Singleton<StatisticsController>.Instance.GetStatValue(tracked);
        }
            

    }
}
