/*
 * Builds the table of action previews, which maps each action's name to the Draw method of a
 * PreviewWindow that holds that action's description, cost and resource label. The constructor
 * fills every window and adds it to the table in one pass. It then puts the same windows into a
 * seed list and a hormone list, so a caller can look a preview up by name or walk a group in a
 * fixed order.
 */
using System.Collections.Generic;

/// <summary>
/// Each entry is an ActionDescription delegate bound to Draw on one window. The window is also kept
/// in a public field, so callers can reach it without going through the table.
/// </summary>
public class ActionPreviews : Dictionary<string, ActionDescription> 
{
  /// <summary>
  /// These names are the dictionary keys and are also stored in each window's key field. They must
  /// stay distinct, because Dictionary.Add throws on a duplicate key.
  /// </summary>
  public const string FIRESEED = "Fire Seed";
  public const string ICESEED = "Ice Seed";
  public const string AUXINS = "Auxin";
  public const string GIBBERELLINS = "Gibberellins";
  public const string INSPECT = "Inspect";
  public const string ETHYLENE = "Ethylene";
  public const string THORNSEED = "Thorn Seed";
  public const string MELONSEED = "Melon Seed";
  public const string SPORESEED = "Spore Seed";

  public PreviewWindow fireSeedPreview;
  public PreviewWindow iceSeedPreview;
  public PreviewWindow auxinPreview;
  public PreviewWindow gibberellinsPreview;
  public PreviewWindow inspectionPreview;
  public PreviewWindow ethylenePreview;
	public PreviewWindow thornPreview;
	public PreviewWindow melonPreview;
	public PreviewWindow sporePreview;
  /// <summary>
  /// The lists give a fixed order, which the dictionary's enumeration does not promise.
  /// </summary>
  public List<PreviewWindow> seedPreviews;
  public List<PreviewWindow> hormonePreviews;


  /// <summary>
  /// Each window is filled in before its Draw is added, and all of them use padding 5. Seeds cost
  /// 10 paid in $, while the hormones cost 50, 25 or nothing.
  /// </summary>
  public ActionPreviews() 
  {
    fireSeedPreview = new PreviewWindow();
    fireSeedPreview.key = FIRESEED;
    fireSeedPreview.resourceDescription = "$";
    fireSeedPreview.description = "The seed of the firetower.";
    fireSeedPreview.cost = "10";
    fireSeedPreview.padding = 5;

	this.Add(ActionPreviews.FIRESEED, new ActionDescription(fireSeedPreview.Draw));

    iceSeedPreview = new PreviewWindow();
    iceSeedPreview.key = ICESEED;
    iceSeedPreview.resourceDescription = "$";
    iceSeedPreview.description = "The seed of the ice tower, and area of effect tower which slows oncomming enemies.";
    iceSeedPreview.cost = "10";
    iceSeedPreview.padding = 5;

	this.Add(ActionPreviews.ICESEED, new ActionDescription(iceSeedPreview.Draw));

    auxinPreview = new PreviewWindow();
    auxinPreview.key = AUXINS;
    auxinPreview.resourceDescription = "$";
    auxinPreview.description = "Plant hormone which causes plant cell elongation.";
    auxinPreview.cost = "50";
    auxinPreview.padding = 5;

	this.Add(ActionPreviews.AUXINS, new ActionDescription(auxinPreview.Draw));

    gibberellinsPreview = new PreviewWindow();
    gibberellinsPreview.key = GIBBERELLINS;
    gibberellinsPreview.resourceDescription = "$";
    gibberellinsPreview.description = "Plant hormone which causes seeds to germinate.";
    gibberellinsPreview.cost = "25";
    gibberellinsPreview.padding = 5;

	this.Add(ActionPreviews.GIBBERELLINS, new ActionDescription(gibberellinsPreview.Draw));

    inspectionPreview = new PreviewWindow();
    inspectionPreview.key = INSPECT;
    // Inspect sets no cost or resource label, so those fields keep whatever PreviewWindow starts
    // them at.
    inspectionPreview.description = "Inspect land, plants, and enemies.";
    inspectionPreview.padding = 5;

	this.Add(ActionPreviews.INSPECT, new ActionDescription(inspectionPreview.Draw));

    ethylenePreview = new PreviewWindow();
    ethylenePreview.key = ETHYLENE;
    ethylenePreview.resourceDescription = "Special";
    ethylenePreview.description = "Plant hormone which causes ripening of fruit and defolation.";
    // Ethylene carries the Special label and an empty cost string in place of a price.
    ethylenePreview.cost = string.Empty; 
    ethylenePreview.padding = 5;

	this.Add(ActionPreviews.ETHYLENE, new ActionDescription(ethylenePreview.Draw));

		thornPreview = new PreviewWindow();
		thornPreview.key = THORNSEED;
		thornPreview.resourceDescription = "$";
		thornPreview.description = "A basic plant type which shoots thorns at oncomming enemies";
		thornPreview.cost = "10"; 
		thornPreview.padding = 5;
		Add(ActionPreviews.THORNSEED, new ActionDescription(thornPreview.Draw));

		melonPreview = new PreviewWindow();
		melonPreview.key = MELONSEED;
		melonPreview.resourceDescription = "$";
		melonPreview.description = "A plant which lobs long range melons at oncomming enemies";
		melonPreview.cost = "10"; 
		melonPreview.padding = 5;
		Add(ActionPreviews.MELONSEED, new ActionDescription(melonPreview.Draw));

		sporePreview = new PreviewWindow();
		sporePreview.key = SPORESEED;
		sporePreview.resourceDescription = "$";
		sporePreview.description = "A plant which spews spores that deal damage over time";
		sporePreview.cost = "10"; 
		sporePreview.padding = 5;
		Add(ActionPreviews.SPORESEED, new ActionDescription(sporePreview.Draw));

    // The seed order is thorn, fire, ice, melon, spore, which differs from the order the entries
    // are added above.
    seedPreviews = new List<PreviewWindow>{ 
			thornPreview,
      fireSeedPreview, 
      iceSeedPreview,
			melonPreview,
			sporePreview
    };

    // Inspect is grouped with the hormones, so this list holds four windows while there are only
    // three hormone actions.
    hormonePreviews = new List<PreviewWindow>{ 
      gibberellinsPreview, 
      auxinPreview,
      ethylenePreview,
      inspectionPreview
    };

  }
}
