using System.Collections.Generic;
using Vo;

// Draws from the top, adds to the bottom. When it runs out, the drawn cards are shuffled back in,
// but for the most recently drawn ones that are held out.
public class VoDeck<T> {
    private readonly List<T> cards = new List<T>();
    private readonly List<T> drawn = new List<T>();
    private readonly int heldOut;

    public VoDeck() : this(0) {
    }

    public VoDeck(int heldOut) {
        this.heldOut = heldOut;
    }

    public void Add(T card) {
        cards.Add(card);
    }

    public void Shuffle() {
        VoHelp.ShuffleList(cards);
    }

    public T Draw() {
        if(cards.Count == 0) {
            int returned = drawn.Count - heldOut;
            cards.AddRange(drawn.GetRange(0, returned));
            drawn.RemoveRange(0, returned);
            Shuffle();
        }

        T card = cards[0];
        cards.RemoveAt(0);
        drawn.Add(card);
        return card;
    }
}
