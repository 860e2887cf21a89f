/*
 * Drives the effects shown over one building for the selected menu option: bars, school icons,
 * emoticons, a message and an outline highlight. UpdateFX first hides all bars and the message. It
 * then turns on at most one bar, scaled from the building's averaged resident data, or highlights
 * the building or starts the emoticon stream, often with a localized message. ResetFX turns off
 * every effect UpdateFX can turn on. RefreshPosition places fxRoot on the building and shows it.
 */
using LorroVel.nStations.Controllers;
using LorroVel.nStations.GUI;
using static LorroVel.nStations.Localization.LocalizationData.Message;
using LorroVel.nStations.Persons;
using LorroVel.nStations.Units;
using UnityEngine;

public class BuildingFXUnit : MonoBehaviour
{
    /// <summary>
    /// Building whose data and position this overlay shows; HighlightBuilding and
    /// HideHighlightBuilding do nothing while it is null.
    /// </summary>
    public BaseUnit ownerBuilding;

    /// <summary>
    /// UpdateFX reads its own parameter of the same name, not this field.
    /// </summary>
    public UnitManager unitManager;
    /// <summary>
    /// IconsNode passes this to the building's LevelUp and AddFloor.
    /// </summary>
    public GameManager m_GameManager;

    public BarsNode barsNode;
    public EmoticonsNode emoticonsNode;
    public IconsNode iconsNode;
    public MessageNode messageNode;

    public Transform fxRoot;

    /// <summary>
    /// Outline color for missing power and full capacity; ResetFX also passes it to HighlightOff.
    /// </summary>
    public Color missingColor;

    /// <summary>
    /// Activating the node lets its Update spawn happiness emoticons; the Admin option uses this.
    /// </summary>
    public void ShowCurrentHappiness()
    {
        emoticonsNode.gameObject.SetActive(true);
    }

    public void HideCurrentHappiness()
    {
        emoticonsNode.gameObject.SetActive(false);
    }

    /// <summary>
    /// Outlines the building's plot with the given color and width.
    /// </summary>
    public void HighlightBuilding(Color color, float width)
    {
        if (ownerBuilding != null)
            ownerBuilding.plotData.HighlightOn(color, width);
    }

    public void HideHighlightBuilding(Color color)
    {
        if (ownerBuilding != null && ownerBuilding.plotData != null)
            ownerBuilding.plotData.HighlightOff(color);
    }

    /// <summary>
    /// Needs ownerBuilding set, since it reads the building's position.
    /// </summary>
    public void RefreshPosition()
    {
        fxRoot.transform.position = ownerBuilding.m_Position;
        fxRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// publicServicesKind and goodsKind only count for their matching option type; left at None, no
    /// inner case matches and only the clearing at the start takes effect.
    /// </summary>
    public void UpdateFX(GameMenu.OptionType optionType, 
        UnitManager unitManager, GameMenu.PublicServicesKind publicServicesKind = GameMenu.PublicServicesKind.None,
        GameMenu.GoodsKind goodsKind = GameMenu.GoodsKind.None)
    {
        // Clearing first stops an earlier option's bar or message from staying next to the new
        // one; school icons, emoticons and the highlight are not cleared here, only in ResetFX.
        barsNode.HideBars();
        messageNode.HideMessage();

        switch (optionType)
        {
            case GameMenu.OptionType.PublicServices:
                switch (publicServicesKind)
                {
                    case GameMenu.PublicServicesKind.Health:
                        // The health bar needs the clinic type unlocked, but the health message
                        // shows either way.
                        if (unitManager.m_Unlocked.Contains(UnitManager.UnitTypes.HealthClinic))
                        {
                            barsNode.healthBar.gameObject.SetActive(true);
                            barsNode.healthBar.SetScale(ownerBuilding.TotalAverageHumanData[Human.HappinessComponents.Health]);
                        }
                        messageNode.ShowMessage(Messages.HUD_Bar_Health);
                        break;
                    case GameMenu.PublicServicesKind.Education:
                        // The school-type checks below only run for a building in the Liveable
                        // group.
                        if (ownerBuilding.m_Group == UnitManager.GroupTypes.Liveable)
                        {
                            barsNode.educationBars.gameObject.SetActive(true);
                            barsNode.educationBars.SetScale(ownerBuilding.TotalAverageHumanData.Education);
                            messageNode.ShowMessage(Messages.HUD_Bar_Education);
                            if (ownerBuilding.m_UnitType == UnitManager.UnitTypes.Preschool)
                            {
                                // Each missing-student icon follows the averaged data's bool for
                                // the matching schooling level.
                                iconsNode.preSchoolStudentMissing.SetActive(ownerBuilding.TotalAverageHumanData[Human.Schooling.Kindergarten]);
                            }
                            else if (ownerBuilding.m_UnitType == UnitManager.UnitTypes.HighSchool)
                            {
                                iconsNode.highSchoolStudentMissing.SetActive(ownerBuilding.TotalAverageHumanData[Human.Schooling.High]);
                            }
                            else if (ownerBuilding.m_UnitType == UnitManager.UnitTypes.University)
                            {
                                iconsNode.universityStudentMissing.SetActive(ownerBuilding.TotalAverageHumanData[Human.Schooling.College]);
                            }
                            else if (ownerBuilding.m_UnitType == UnitManager.UnitTypes.ElementarySchool)
                            {
                                // Elementary school shows its icon if either the elementary or the
                                // middle level flag is true.
                                iconsNode.elementarySchoolStudentMissing.SetActive(ownerBuilding.TotalAverageHumanData[Human.Schooling.Elementary] ||
                                    ownerBuilding.TotalAverageHumanData[Human.Schooling.Middle]);
                            }
                        }
                        break;
                    case GameMenu.PublicServicesKind.Waste:
                        // The pollution bar is shown for every building, whatever its group.
                        barsNode.pollutionBar.gameObject.SetActive(true);
                        if (ownerBuilding.m_Group == UnitManager.GroupTypes.Extraction ||
                            ownerBuilding.m_Group == UnitManager.GroupTypes.Sanitary)
                        {
                            // Extraction and Sanitary buildings always get a full bar, the largest
                            // value SetScale allows.
                            barsNode.pollutionBar.SetScale(100);
                        }
                        else
                        {
                            barsNode.pollutionBar.SetScale(ownerBuilding.TotalAverageHumanData[Human.HappinessComponents.Pollution]);
                        }
                        messageNode.ShowMessage(Messages.HUD_Bar_Pollution);
                        break;
                    case GameMenu.PublicServicesKind.Security:
                        // Bar and message both need the station unlocked; while it is locked,
                        // nothing shows for security.
                        if (unitManager.m_Unlocked.Contains(UnitManager.UnitTypes.SecurityStation))
                        {
                            barsNode.securityBars.gameObject.SetActive(true);
                            barsNode.securityBars.SetScale(ownerBuilding.TotalAverageHumanData[Human.HappinessComponents.Security]);
                            messageNode.ShowMessage(Messages.HUD_Bar_Security);
                        }
                        break;
                    case GameMenu.PublicServicesKind.Fire:
                        // Same rule as security: nothing shows for fire until the station is
                        // unlocked.
                        if (unitManager.m_Unlocked.Contains(UnitManager.UnitTypes.FireStation))
                        {
                            barsNode.fireBars.gameObject.SetActive(true);
                            barsNode.fireBars.SetScale(ownerBuilding.TotalAverageHumanData[Human.HappinessComponents.Fire]);
                            messageNode.ShowMessage(Messages.HUD_Bar_Fire);
                        }
                        break;
                    case GameMenu.PublicServicesKind.Recreation:
                        // Joy needs both a Liveable building and an unlocked park.
                        if (ownerBuilding.m_Group == UnitManager.GroupTypes.Liveable)
                        {
                            if (unitManager.m_Unlocked.Contains(UnitManager.UnitTypes.RecreationPark))
                            {
                                barsNode.joyBar.gameObject.SetActive(true);
                                barsNode.joyBar.SetScale(ownerBuilding.TotalAverageHumanData[Human.HappinessComponents.Joy]);
                                messageNode.ShowMessage(Messages.HUD_Bar_Joy);
                            }
                        }
                        break;
                }


                break;
            case GameMenu.OptionType.Goods:
                switch (goodsKind)
                {
                    case GameMenu.GoodsKind.Farm:
                        // The food bar needs a Liveable building and an unlocked grains farm.
                        if (ownerBuilding.m_Group == UnitManager.GroupTypes.Liveable)
                        {
                            if (unitManager.m_Unlocked.Contains(UnitManager.UnitTypes.GrainsFarm))
                            {
                                barsNode.HideBars();
                                barsNode.foodQualityBars.gameObject.SetActive(true);
                                barsNode.foodQualityBars.SetScale(ownerBuilding.TotalAverageHumanData[Human.HappinessComponents.Food]);
                                messageNode.ShowMessage(Messages.HUD_Bar_FoodQuality);
                            }
                        }
                        break;
                    case GameMenu.GoodsKind.Commerce:
                        if (ownerBuilding.m_Group == UnitManager.GroupTypes.Liveable)
                        {
                            if (unitManager.m_Unlocked.Contains(UnitManager.UnitTypes.Mall))
                            {
                                barsNode.HideBars();
                                // SetScale is not called here, so the commerce bar keeps whatever
                                // scale it last had.
                                barsNode.commerceBars.gameObject.SetActive(true);
                                messageNode.ShowMessage(Messages.HUD_Bar_Commerce);
                            }
                        }
                        break;
                }
                break;
            // Power, Admin, Colony and any other option type land here; none of them shows a bar.
            default:
                barsNode.HideBars();
                if (optionType == GameMenu.OptionType.Power)
                {
                    if (ownerBuilding.m_IsMissingPower)
                    {
                        // An outline of width 8 in missingColor marks a building without power.
                        HighlightBuilding(missingColor, 8);
                        messageNode.ShowMessage(Messages.HUD_Bar_NoPower);
                    }
                }
                else if (optionType == GameMenu.OptionType.Admin)
                {
                    // Admin shows the emoticon stream instead of a bar.
                    ShowCurrentHappiness();
                }
                else if (optionType == GameMenu.OptionType.Colony)
                {
                    // Only MultiFloorUnit buildings at full capacity get the outline and message.
                    if (ownerBuilding is MultiFloorUnit && ownerBuilding.m_IsFullCapacity)
                    {
                        HighlightBuilding(missingColor, 8);
                        messageNode.ShowMessage(Messages.HUD_Bar_FullCapacity);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Also clears the school icons, emoticons and highlight that UpdateFX itself leaves alone, so
    /// calling it before UpdateFX gives a fully fresh set of effects.
    /// </summary>
    public void ResetFX()
    {
        barsNode.HideBars();
        HideHighlightBuilding(missingColor);

        iconsNode.highSchoolStudentMissing.SetActive(false);
        iconsNode.elementarySchoolStudentMissing.SetActive(false);
        iconsNode.universityStudentMissing.SetActive(false);
        iconsNode.preSchoolStudentMissing.SetActive(false);

        HideCurrentHappiness();
        messageNode.HideMessage();
    }
}
