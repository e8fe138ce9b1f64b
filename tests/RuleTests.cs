/*
 * Checks rules that need no scene. Resource bounds, max behaviours and signed change events are
 * covered first, then VoDeck's draw and reshuffle order, then how an ability's type string is
 * split.
 */
using System.Collections.Generic;
using BeastBreaker.Prototype;
using BeastBreaker.Resources;
using Xunit;

public class RuleTests {
    [Fact]
    public void ResourceStaysInItsBounds() {
        // Amount 3 with max 5: gaining 4 stops at 5, and losing 9 stops at 0.
        var capped = new Resource(3, 5);
        capped.Gain(4);
        Assert.Equal(5, capped.amount);
        capped.Lose(9);
        Assert.Equal(0, capped.amount);
        Assert.True(capped.isEmpty);

        // The third argument lets the amount pass max, so 5 + 2 gives 7.
        var pastMax = new Resource(5, 5, true);
        pastMax.Gain(2);
        Assert.Equal(7, (int)pastMax);

        var unbounded = new Resource(0);
        unbounded.Gain(50);
        Assert.False(unbounded.hasMax);
        Assert.Equal(50, unbounded.amount);
    }

    [Fact]
    public void MaxBehavioursMoveTheAmount() {
        // KeepAmount leaves the amount at 4 while max rises to 8. Lowering max by 6 to 2 pulls the
        // amount down to 2.
        var keep = new Resource(4, 6);
        keep.GainMax(2, ResourceMaxBehaviour.KeepAmount);
        Assert.Equal((4, 8), (keep.amount, keep.max));
        keep.LoseMax(6, ResourceMaxBehaviour.KeepAmount);
        Assert.Equal((2, 2), (keep.amount, keep.max));

        var difference = new Resource(4, 6);
        // GainDifference adds the max increase to the amount as well: 4 + 3 = 7, and max 6 + 3 =
        // 9.
        difference.GainMax(3, ResourceMaxBehaviour.GainDifference);
        Assert.Equal((7, 9), (difference.amount, difference.max));

        var fill = new Resource(1, 6);
        fill.SetMax(10, ResourceMaxBehaviour.FillToMax);
        Assert.Equal(10, fill.amount);
    }

    [Fact]
    public void ChangesAreReportedSigned() {
        var resource = new Resource(5, 10);
        var changes = new List<string>();
        resource.onChangeAmount += r => changes.Add($"change {r.changeAmount}");
        resource.onGain += r => changes.Add($"gain {r.changeAmount}");
        resource.onLose += r => changes.Add($"lose {r.changeAmount}");

        resource.Gain(2);
        resource.Lose(3);
        resource.LoseAll();

        // onChangeAmount fires before onGain or onLose, and losses are negative. Amounts go 5, 7,
        // 4, so LoseAll reports -4.
        Assert.Equal(new[] { "change 2", "gain 2", "change -3", "lose -3", "change -4", "lose -4" }, changes);
    }

    [Fact]
    public void DeckDrawsFromTheTopAndReshufflesWhatWasDrawn() {
        // Only a and b are shuffled. Boss and Win are added after the shuffle and stay in order at
        // the bottom.
        var deck = new VoDeck<string>();
        deck.Add("a");
        deck.Add("b");
        deck.Shuffle();
        deck.Add("Boss");
        deck.Add("Win");

        var firstTwo = new HashSet<string>() { deck.Draw(), deck.Draw() };
        Assert.Equal(new HashSet<string>() { "a", "b" }, firstTwo);
        Assert.Equal("Boss", deck.Draw());
        Assert.Equal("Win", deck.Draw());

        // With no hold-out, the empty deck reshuffles all four drawn cards, so four draws give
        // four different cards.
        var again = new HashSet<string>();
        for(int i = 0; i < 4; i++) {
            again.Add(deck.Draw());
        }
        Assert.Equal(4, again.Count);
    }

    [Fact]
    public void DeckHoldsOutTheLastDrawnFromItsReshuffle() {
        // With three cards and two held out, each reshuffle returns only the oldest drawn card, so
        // no card is drawn twice in a row.
        var deck = new VoDeck<int>(2);
        for(int i = 0; i < 3; i++) {
            deck.Add(i);
        }

        int previous = deck.Draw();
        for(int i = 0; i < 30; i++) {
            int next = deck.Draw();
            Assert.NotEqual(previous, next);
            previous = next;
        }
    }

    [Fact]
    public void AbilityTypesAreSplitAndTrimmed() {
        // The type string is split on the comma and each part trimmed. This definition has no
        // combo.
        var ability = new AbilityDefinition() { type = "Damage, Speed" };
        Assert.Equal(("Damage", "Speed"), (ability.type1, ability.type2));
        Assert.False(ability.hasCombo);
    }
}
