/*
 * Plays the expedition prototype through its buttons. The constructor seeds Unity's random
 * generator, registers and loads the scene, and runs a frame. Each test then reads texts, button
 * labels and singleton state through the Screen helper. Click invokes the first button whose label
 * contains the given text and runs a frame so the scene reacts before the asserts. FightFirstBeast
 * and WinFight set beast health and player stats directly, so fights end in a known way. Tests
 * share static singletons and one loaded scene, so the assembly attribute turns off parallel runs.
 */
using System.Linq;
using BeastBreaker.Prototype;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job played through the scene the start builds, by clicking its buttons.
public class JobTests {
    private readonly Screen screen = new Screen();

    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts from a freshly loaded scene
    /// with the same seed.
    /// </summary>
    public JobTests() {
        // A fixed seed keeps the random choices made while loading and playing the same on each
        // run.
        Random.InitState(7);
        ExpeditionScene.Register();
        SceneManager.LoadScene("ExpeditionProto");
        // SceneManager.LoadScene finishes on the next frame, so one frame runs before any test
        // reads the scene.
        PlayerLoop.RunFrame();
    }

    /// <summary>
    /// These read the singletons anew on each use, so they follow the currently loaded scene, also
    /// after Restart reloads it.
    /// </summary>
    private static ExpeditionProto game => ExpeditionProto.I;
    private static string log => EventLog.I.logField.text;
    private static ProtoBeast beast => game.beastZone.beast;

    /// <summary>
    /// The stat's value is a Resource, and returning it as int relies on its implicit conversion to
    /// the current amount.
    /// </summary>
    private static int Stat(string name) => game.stats[name].value;

    /// <summary>
    /// Single throws unless exactly one text object has this name, so a missing or duplicated field
    /// fails the test.
    /// </summary>
    private string Text(string name) => screen.Texts().Single(t => t.gameObject.name == name).text;

    private string[] Labels() => screen.Buttons().Select(b => b.label).ToArray();

    /// <summary>
    /// First throws if no label contains the text. When several labels match, the earliest is
    /// clicked, which is why FightFirstBeast takes whichever beast is listed first.
    /// </summary>
    private void Click(string label) {
        screen.Buttons().First(b => b.label.Contains(label)).button.onClick.Invoke();
        PlayerLoop.RunFrame();
    }

    /// <summary>
    /// Raising the beast to a full 100 health gives the same starting health whichever beast was
    /// drawn.
    /// </summary>
    private void FightFirstBeast() {
        Click("Fight");
        beast.health.SetMax(100, BeastBreaker.Resources.ResourceMaxBehaviour.FillToMax);
    }

    /// <summary>
    /// The beast is left at 1 health, Pierce is set to 1 and Actions refilled, so one click on the
    /// blade slot can finish the fight.
    /// </summary>
    private void WinFight() {
        beast.health.SetAmount(1);
        game.stats["Pierce"].value.SetAmount(1);
        game.stats["Actions"].value.FillToMax();
        Click("slotField=Blade");
    }

    [Fact]
    public void StartShowsStatsStartersEmptyPotionsAndTwoBeasts() {
        Assert.Equal("20/20", Text("Health"));
        Assert.Equal("3/3", Text("Actions"));
        Assert.Equal(new[] { "Rusty Blade", "Worn Hilt", "Focus Charm", "Leather Cap", "Padded Vest", "Lucky Tail" },
            game.equipment.Values.Select(a => a.name));
        // Six slot buttons, one for each equipped starter.
        Assert.Equal(6, Labels().Count(l => l.Contains("slotField")));
        Assert.All(game.potions, Assert.Null);
        // Potion buttons carry a detailField entry in their label, so none may show while every
        // potion slot is empty.
        Assert.DoesNotContain(Labels(), l => l.Contains("detailField"));
        var beasts = Labels().Where(l => l.StartsWith("Fight")).ToArray();
        Assert.Equal(2, beasts.Length);
        Assert.NotEqual(beasts[0], beasts[1]);
    }

    [Fact]
    public void BranchOffersBeastsCalmAndTheFinalBeast() {
        string choice = Labels().First(l => l.StartsWith("Fight"));
        Click("Fight");
        // The first word of the shown beast name must appear in the clicked label, which ties the
        // fight to the first offer.
        Assert.Contains(Text("nameField").Split(' ')[0], choice);
        // An ordinary beast has one tag, while the final beast below has four.
        Assert.Single(beast.tags);

        game.ChooseCalm();
        // Skip(6) passes over the six slot buttons, leaving only the calm choices.
        Assert.Equal(new[] { "Rest", "Shop" }, Labels().Skip(6));

        game.ChooseBoss();
        Click("Fight");
        Assert.Equal(4, beast.tags.Count);
        Assert.Equal(4, screen.Texts().Count(t => t.gameObject.name == "Tag"));
    }

    [Fact]
    public void FightTurnSpendsPaysRefusesAimsAndLetsTheBeastAttack() {
        FightFirstBeast();
        // Mana starts empty, so Leather Cap is refused and no action is spent.
        Click("Leather Cap");
        Assert.Contains("You do not have enough <b>Mana</b> to use <b>Leather Cap</b>", log);
        Assert.Equal(3, Stat("Actions"));

        // Split returns one more piece than there are matches, so each count carries an extra one.
        // Comparing before and after cancels these extras.
        int bounces = log.Split("BOUNCE").Length + log.Split("PIERCE").Length;
        Click("Focus Charm");
        // Focus Charm adds one BOUNCE or PIERCE line per Speed point, and twice as many when the
        // beast has CoveredInChambers.
        int expected = Stat("Speed") * (beast.HasTag(BeastTag.CoveredInChambers) ? 2 : 1);
        Assert.Equal(bounces + expected, log.Split("BOUNCE").Length + log.Split("PIERCE").Length);
        Click("Focus Charm");
        // Trace: actions go 3, 2, 1 and mana 0, 1, 2 over the two Focus Charm clicks. Leather Cap
        // then spends the 2 mana and the last action, so Rusty Blade is refused.
        Assert.Equal((2, 1), (Stat("Mana"), Stat("Actions")));
        Click("Leather Cap");
        Assert.Equal(0, Stat("Mana"));
        // The stun may land on the player's Stun stat or on the beast's stunAttackCount, so only
        // their sum is checked.
        Assert.True(Stat("Stun") + beast.stunAttackCount > 0);
        Click("Rusty Blade");
        Assert.Contains("You are out of actions!", log);

        // From the starting aim, three Change Aim clicks show Danger, Money, then Safety.
        foreach(var aim in new[] { "Danger", "Money", "Safety" }) {
            Click("Change Aim");
            Assert.Equal($"Aiming for {aim}", Text("aimGoalField"));
        }

        // With Block 50 and Parry 1 against one attack, the hit is blocked and health stays at 20.
        // The beast's health moves one from 50, up with Heals and down otherwise. Flee drops by
        // one and actions refill to 3.
        game.stats["Block"].value.SetAmount(50);
        game.stats["Parry"].value.SetAmount(1);
        beast.attackCount.SetAmount(1);
        beast.health.SetAmount(50);
        // Converted to int here to keep the value from before the beast turn.
        int flee = beast.flee;
        Click("Beast Turn");
        Assert.Contains("Beast Attack 1 <b>blocked!</b>", log);
        Assert.Equal(20, Stat("Health"));
        Assert.Equal(beast.HasTag(BeastTag.Heals) ? 51 : 49, beast.health.amount);
        Assert.Equal(flee - 1, beast.flee.amount);
        Assert.Equal(3, Stat("Actions"));

        // With no scales and 5 shards on the ground, a blade hit grabs 1. The shards gained plus
        // those left must still total 5.
        beast.scaleCount.SetAmount(0);
        beast.moneyOnGround.SetAmount(5);
        int shards = Stat("Shards");
        Click("Rusty Blade");
        Assert.Contains("Grabbed <b>1</b> shards!", log);
        Assert.Equal(5, Stat("Shards") - shards + beast.moneyOnGround);
    }

    [Fact]
    public void RewardIsChosenOrSkippedThenTheNextEventComes() {
        FightFirstBeast();
        WinFight();
        // Each of the three offered rewards must come from the abilities tied to the defeated
        // beast's type.
        var offered = game.GetAbilitiesFromBeast(beast.type).Select(a => a.name).ToArray();
        var rewards = game.rewardZone.view.rewards.Select(r => r.ability.name).ToArray();
        Assert.Equal(3, rewards.Length);
        Assert.All(rewards, name => Assert.Contains(name, offered));

        Click(rewards[0]);
        Assert.True(game.HasAbility(game.abilityDefs.First(a => a.name == rewards[0])));
        Assert.Contains($"Equipped {rewards[0]}!", log);
        Assert.False(game.rewardZone.gameObject.activeSelf);

        // ChooseBeast is called directly to start a second fight for the skip path.
        game.ChooseBeast();
        FightFirstBeast();
        WinFight();
        Click("Skip Reward");
        Assert.Contains("Skipped Reward", log);
        Assert.False(game.rewardZone.gameObject.activeSelf);
    }

    [Fact]
    public void FaintingOrFleeingEndsTheExpeditionAndRestartReloads() {
        FightFirstBeast();
        // At 1 health, a single beast attack makes the player faint.
        game.stats["Health"].value.SetAmount(1);
        beast.attackCount.SetAmount(1);
        Click("Beast Turn");
        Assert.Contains("You have fainted!", log);
        // Restart reloads the scene, so health is full again and two beasts are offered.
        Click("Restart");
        Assert.Equal("20/20", Text("Health"));
        Assert.Equal(2, Labels().Count(l => l.StartsWith("Fight")));

        FightFirstBeast();
        // Health of 1000 keeps the player standing. Flee drops by one each beast turn, so from 1
        // it reaches zero on the first turn and the beast has fled by the second.
        game.stats["Health"].value.SetMax(1000, BeastBreaker.Resources.ResourceMaxBehaviour.FillToMax);
        beast.flee.SetAmount(1);
        Click("Beast Turn");
        Click("Beast Turn");
        Assert.Contains("The beast has fled", log);
        Assert.Contains("Restart", Labels());
    }

    [Fact]
    public void RestHealsHalfOfMaxHealth() {
        // From 4 of 20 health, resting adds half the max, 10, to give 14.
        game.stats["Health"].value.SetAmount(4);
        game.ChooseCalm();
        // The first Rest click opens the hot spring, and its own Rest button does the healing.
        Click("Rest");
        Assert.Contains("hot spring", log);
        Click("Rest");
        Assert.Equal(14, Stat("Health"));
        Assert.False(game.restZone.gameObject.activeSelf);
    }

    [Fact]
    public void ShopSellsPotionsAndAbilitiesByRarityPrice() {
        var shards = game.stats["Shards"].value;
        game.ChooseCalm();
        Click("Shop");
        // Potion offers carry a detailField entry, and the ability offers are the priced buttons
        // left after removing those.
        var potions = screen.Buttons().Where(b => b.label.Contains("detailField")).ToArray();
        var abilities = screen.Buttons().Where(b => b.label.Contains("priceField")).Except(potions).ToArray();
        Assert.Equal((3, 3), (potions.Length, abilities.Length));

        shards.SetAmount(0);
        potions[0].button.onClick.Invoke();
        abilities[0].button.onClick.Invoke();
        // Split gives matches plus one, hence the minus one. At 0 shards, both the potion and the
        // ability are refused.
        Assert.Equal(2, log.Split("You cannot afford").Length - 1);

        shards.SetAmount(100);
        potions[0].button.onClick.Invoke();
        Assert.NotNull(game.potions[0]);
        // The potion costs 5 when Common and 15 otherwise in this check.
        Assert.Equal(100 - (game.potions[0].rarity == Rarity.Common ? 5 : 15), shards.amount);
        var ability = abilities[0].button.transform.parent.GetComponent<AbilityView>().ability;
        int before = shards.amount;
        abilities[0].button.onClick.Invoke();
        Assert.Equal(ability, game.equipment[ability.component]);
        // The expected price is looked up by the rarity's integer value. The bought ability fills
        // the equipment slot for its component.
        Assert.Equal(before - new[] { 0, 25, 20, 0, 15 }[(int)ability.rarity], shards.amount);

        // Two more purchases fill the potion slots, so on a second visit through GoShopping the
        // potion offer matched by priceField= and detailField finds no room.
        potions[1].button.onClick.Invoke();
        potions[2].button.onClick.Invoke();
        Click("Finish");
        Assert.False(game.shopZone.gameObject.activeSelf);
        game.GoShopping();
        screen.Buttons().First(b => b.label.Contains("priceField=") && b.label.Contains("detailField")).button.onClick.Invoke();
        Assert.Contains("You have no room for", log);
    }

    [Fact]
    public void DrinkingAPotionGainsItsStatOrMaxAndEmptiesTheSlot() {
        game.stats["Health"].value.SetAmount(5);
        // The data and the view of each slot are set directly, bypassing the shop.
        foreach(var (slot, name) in new[] { (0, "Healing Draught"), (1, "Vigor Tonic") }) {
            game.potions[slot] = game.potionDefs.First(p => p.name == name);
            game.potionViews[slot].SetPotion(game.potions[slot]);
        }
        Click("Healing Draught");
        // Healing Draught takes health from 5 to 13 of 20. Vigor Tonic then raises amount and max
        // by 4 each, to 17 of 24.
        Assert.Equal("13/20", Text("Health"));
        Click("Vigor Tonic");
        Assert.Equal("17/24", Text("Health"));
        Assert.All(game.potions, Assert.Null);
        Assert.DoesNotContain(Labels(), l => l.Contains("detailField"));
    }

    [Fact]
    public void TheFinalBeastIsFollowedByTheWin() {
        // Each pass handles one event: when Rest is offered it rests twice, otherwise it fights,
        // wins and skips the reward. The cap of 12 passes ends the loop if the win never comes.
        for(int events = 0; !log.Contains("YOU WIN!!") && events < 12; events++) {
            if(Labels().Contains("Rest")) {
                Click("Rest");
                Click("Rest");
                continue;
            }
            FightFirstBeast();
            WinFight();
            Click("Skip Reward");
        }
        // The last fight was the final beast, known by its four tags.
        Assert.Equal(4, beast.tags.Count);
        Assert.True(log.IndexOf("ONE FINAL BEAST") < log.IndexOf("YOU WIN!!"));
        // Play Again starts over: the win line is gone from the log and two beasts are offered
        // again.
        Click("Play Again");
        Assert.DoesNotContain("YOU WIN!!", log);
        Assert.Equal(2, Labels().Count(l => l.StartsWith("Fight")));
    }

    [Fact]
    public void EventLogKeepsEveryLineAndScrollsToTheNewest() {
        // Scrolling to the top first means a y of zero at the end shows the log moved itself to
        // the newest line.
        EventLog.I.scrollRect.normalizedPosition = new Vector2(0f, 1f);
        EventLog.I.Log("first");
        EventLog.I.Log("second");
        PlayerLoop.RunFrame();
        // New lines are appended after a newline, and the opening line is still there.
        Assert.EndsWith("\nfirst\nsecond", log);
        Assert.Contains("You spot two beasts", log);
        Assert.Equal(0f, EventLog.I.scrollRect.normalizedPosition.y);
    }

    [Fact]
    public void LookUpsFindBeastsAbilitiesAndEquipment() {
        // Speed belongs to two beasts, so either name is accepted.
        Assert.Contains(game.GetBeastFromType("Speed").name, new[] { "Dart Lizard", "Razorwing" });
        Assert.Equal(new[] { "Stone Guard", "Jaw Plate", "Grit Charm" }, game.GetAbilitiesFromBeast("Stun").Select(a => a.name));
        Assert.True(game.HasAbility(game.abilityDefs.First(a => a.name == "Rusty Blade")));
        Assert.False(game.HasAbility(game.abilityDefs.First(a => a.name == "Jaw Plate")));
    }
}
