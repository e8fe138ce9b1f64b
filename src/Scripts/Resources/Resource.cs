/*
 * Keeps a whole-number amount with an optional max; a max of -1 means no max. Every change goes
 * through SetAmount, which stores the value and then raises onChangeAmount, plus onGain or onLose
 * by the sign of the change. ResourceLabelView listens to onChangeAmount to redraw.
 */
using System;
using UnityEngine;

namespace BeastBreaker.Resources {
    /// <summary>
    /// How SetMax moves the amount: KeepAmount leaves it, GainDifference adds the change in max,
    /// and FillToMax sets it to the new max.
    /// </summary>
    public enum ResourceMaxBehaviour {
        KeepAmount,
        GainDifference,
        FillToMax,
    }

    public class ResourceChangeRecord {
        // Signed: negative for a loss.
        public int changeAmount;
    }

    public class Resource {
        public int amount { get; private set; }
        public int max { get; private set; }
        public bool hasMax { get; }
        private readonly bool canGoPastMax;

        public bool isEmpty => amount <= 0;

        public event Action<ResourceChangeRecord> onChangeAmount;
        public event Action<ResourceChangeRecord> onGain;
        public event Action<ResourceChangeRecord> onLose;

        // A max of -1 means there is none.
        public Resource(int amount, int max = -1, bool canGoPastMax = false) {
            this.amount = amount;
            this.max = max;
            this.hasMax = max >= 0;
            this.canGoPastMax = canGoPastMax;
        }

        public void Gain(int gain) {
            int target = amount + gain;

            if(hasMax && !canGoPastMax) {
                // The cap is the larger of max and amount, so a gain never lowers an amount
                // already above max. With amount 12 and max 10, Gain(3) stays 12; with amount 8,
                // Gain(5) gives 10.
                target = Mathf.Min(target, Mathf.Max(max, amount));
            }

            SetAmount(target);
        }

        public void Lose(int loss) {
            SetAmount(Mathf.Max(0, amount - loss));
        }

        public void LoseAll() {
            SetAmount(0);
        }

        public void FillToMax() {
            if(hasMax) {
                SetAmount(max);
            }
        }

        /// <summary>
        /// No clamping happens here. onChangeAmount fires even for a change of 0, onGain and onLose
        /// only for a nonzero one, and all of them fire after amount is updated.
        /// </summary>
        public void SetAmount(int value) {
            var record = new ResourceChangeRecord() { changeAmount = value - amount };
            amount = value;

            onChangeAmount?.Invoke(record);

            if(record.changeAmount > 0) {
                onGain?.Invoke(record);
            } else if(record.changeAmount < 0) {
                onLose?.Invoke(record);
            }
        }

        public void SetMax(int value, ResourceMaxBehaviour behaviour) {
            // Worked example with max 20 and amount 15: SetMax(25) gives 20 with GainDifference,
            // 15 with KeepAmount and 25 with FillToMax. SetMax(10) with KeepAmount caps 15 to 10
            // unless canGoPastMax; the result is never below 0.
            int difference = value - max;
            max = value;

            int target = amount;

            switch(behaviour) {
                case ResourceMaxBehaviour.GainDifference:
                    target += difference;
                    break;
                case ResourceMaxBehaviour.FillToMax:
                    target = max;
                    break;
            }

            if(!canGoPastMax) {
                target = Mathf.Min(target, max);
            }

            SetAmount(Mathf.Max(0, target));
        }

        public void GainMax(int gain, ResourceMaxBehaviour behaviour) {
            SetMax(max + gain, behaviour);
        }

        public void LoseMax(int loss, ResourceMaxBehaviour behaviour) {
            SetMax(max - loss, behaviour);
        }

        public static implicit operator int(Resource resource) {
            return resource.amount;
        }
    }
}
