/*
 * Holds one beast's fight state and derives its combat chances from its resources, its tags and
 * the player's stats in ExpeditionProto. StartFight applies each tag's stat changes once and
 * subscribes to scale and health changes. EndFight removes those handlers, so the two calls must
 * come in pairs or the handlers stack. During a fight, losing scales drops money on the ground,
 * and with some tags the attack count's max follows scales or health.
 */
using BeastBreaker.Resources;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BeastBreaker.Prototype {
    public class ProtoBeast {
        public string name = "Unnamed";
        public string type = "No Type";

        public Resource health;
        public Resource scaleCount;
        public Resource flee;
        public Resource attackCount;
        public Resource attackDamage;

        public Resource moneyOnGround;

        public Resource stunAttackCount;

        /// <summary>
        /// Added into the chances below; StartFight lowers some of them for certain tags.
        /// </summary>
        public float hitCoreChanceMod;
        public float avoidAttackMod;
        public float pickupMoneyMod;

        /// <summary>
        /// Player stats are looked up with the enum member name as the key and read as an int.
        /// </summary>
        public float precisionMod => (int)ExpeditionProto.I.stats[nameof(PersistentStat.Precision)].value;
        public float pickupMod => (int)ExpeditionProto.I.stats[nameof(PersistentStat.Pickup)].value;
        public float speedMod => (int)ExpeditionProto.I.stats[nameof(PersistentStat.Speed)].value;

        public float hitCoreChance {
            get {
                // Trace: 4 scales give 0.4, and CoveredInCircles raises that to 0.6. Then 1 − 0.6
                // = 0.4, and precision 2 scales it by 1.2 to 0.48. More scales mean a lower core
                // chance.
                float chance = scaleCount.amount / 10f;

                if(HasTag(BeastTag.CoveredInCircles)) {
                    chance *= 1.5f;
                }

                return Mathf.Clamp01((1f - Mathf.Clamp01(chance) + hitCoreChanceMod) * (1f + precisionMod * 0.1f));
            }
        }

        public float avoidAttackChance {
            get {
                // Trace with base 0.6 and no mod: speed 2 gives −0.2, and 0.4 is below 0.5, so the
                // chance becomes min(0.6, 0.5) = 0.5. Speed 0 keeps 0.6, and speed −2 adds 0.2 to
                // make 0.8.
                float chance = avoidAttackBase + avoidAttackMod;

                float speedp = speedMod * -0.1f;

                if(chance + speedp < 0.5f) {
                    chance = Mathf.Min(chance, 0.5f);
                }
                else {
                    chance += speedp;
                }

                // Money caps the result at 0.5. Danger first takes the smaller of the chance and
                // its complement, so 0.6 becomes 0.4, then subtracts precision instead of adding
                // it.
                switch(ExpeditionProto.I.aimGoal) {
                    case AimGoal.Safety:
                        chance += precisionMod * 0.1f;
                        break;
                    case AimGoal.Money:
                        chance += precisionMod * 0.1f;
                        chance = Mathf.Min(chance, 0.5f);
                        break;
                    case AimGoal.Danger:
                        chance = Mathf.Min(1f - chance, chance);
                        chance -= precisionMod * 0.1f;
                        break;
                }

                return Mathf.Clamp01(chance);
            }
        }

        public float avoidAttackBase = 0.6f;

        /// <summary>
        /// Example: 3 coins on the ground, no pickupMoneyMod and pickup 1 give (0.3 + 0) × 2 = 0.6.
        /// </summary>
        public float pickupMoneyChance => Mathf.Clamp01(((moneyOnGround.amount / 10f) + moneyOnGround.amount * pickupMoneyMod) * (1f + pickupMod));

        public List<BeastTagData> tags = new List<BeastTagData>();
        
        public bool HasTag(BeastTag tag) {
            return GetTagData(tag) != null;
        }

        public BeastTagData GetTagData(BeastTag tag) {
            return tags.FirstOrDefault(t => { return t.id == tag; });
        }

        /// <summary>
        /// Tags apply in this fixed order. HighDamage adds 2 before the reductions below, and the
        /// last check raises damage back to 2 if they took it lower. Example: damage 1 becomes 3,
        /// Swarm and ManyAttacks take it to 1, and it ends at 2.
        /// </summary>
        public void StartFight() {
            if(HasTag(BeastTag.StrongCore)) {
                health.SetMax(health.max + 5, ResourceMaxBehaviour.FillToMax);
            }

            if(HasTag(BeastTag.HardToAvoid)) {
                avoidAttackMod -= 0.5f;
            }

            if(HasTag(BeastTag.HighDamage)) {
                attackDamage.Gain(2);
            }

            if(HasTag(BeastTag.HighScales)) {
                scaleCount.SetMax(scaleCount.max + 5, ResourceMaxBehaviour.FillToMax);
            }

            if(HasTag(BeastTag.Swarm)) {
                // Health max becomes the smaller of max − 4 and 6, so 14 gives 6 and 8 gives 4.
                // The attack count max is then set to the refilled health.
                health.SetMax(Mathf.Min(health.max - 4, 6), ResourceMaxBehaviour.FillToMax);
                attackCount.SetMax(health.amount, ResourceMaxBehaviour.FillToMax);

                // Each reduction only applies above 1, so these steps never take damage below 1.
                if((int)attackDamage > 1) {
                    attackDamage.Lose(1);
                }
            }

            if(HasTag(BeastTag.ManyAttacks)) {
                attackCount.SetMax(attackCount.max + 2, ResourceMaxBehaviour.FillToMax);

                if((int)attackDamage > 1) {
                    attackDamage.Lose(1);
                }
            }

            if(HasTag(BeastTag.LowersSpeed)) {
                ExpeditionProto.I.stats["Speed"].value.Lose(1);
            }

            if(HasTag(BeastTag.SmallCore)) {
                hitCoreChanceMod -= 0.25f;
            }

            if(HasTag(BeastTag.ShootsMissiles)) {
                attackCount.SetMax(attackCount.max + 5, ResourceMaxBehaviour.FillToMax);

                if((int)attackDamage > 1) {
                    attackDamage.Lose(1);
                }
            }

            if(HasTag(BeastTag.CoveredInCircles)) {
                avoidAttackMod -= 0.05f;
            }

            if(HasTag(BeastTag.HighDamage) && (int)attackDamage < 2) {
                attackDamage.SetAmount(2);
            }

            // Subscribed after the tag changes, so the changes above trigger none of these
            // handlers.
            scaleCount.onLose += OnLoseScales;
            scaleCount.onGain += OnGainScales;

            health.onLose += OnLoseHealth;
            health.onGain += OnGainHealth;
        }

        public void StartPlayerTurn(bool isFirstTurn) {
            // Damage growth starts on the second turn.
            if(HasTag(BeastTag.IncreasesDamage) && !isFirstTurn) {
                attackDamage.Gain(1);

                EventLog.I.Log("Beast attack damage increased!");
            }

            if(HasTag(BeastTag.LowersMana)) {
                ExpeditionProto.I.stats["Mana"].value.Lose(1);

                EventLog.I.Log("Beast drained <b>1</b> mana!");
            }

            if(HasTag(BeastTag.Heals)) {
                health.Gain(2);

                EventLog.I.Log("Beast healed <b>2</b> health!");
            }
        }

        public void EndFight() {
            scaleCount.onLose -= OnLoseScales;
            scaleCount.onGain -= OnGainScales;

            health.onLose -= OnLoseHealth;
            health.onGain -= OnGainHealth;
        }

        private void OnLoseScales(ResourceChangeRecord record) {
            // The record's changeAmount is negated to give the coins dropped, and ExtraMoney
            // doubles them: 3 scales lost drop 6.
            int amount = -record.changeAmount;

            if(HasTag(BeastTag.ExtraMoney)) {
                amount *= 2;
            }

            moneyOnGround.Gain(amount);

            // With ShootsMissiles, the attack count max shrinks and grows with scales while the
            // current amount is kept.
            if(HasTag(BeastTag.ShootsMissiles)) {
                attackCount.LoseMax(-record.changeAmount, ResourceMaxBehaviour.KeepAmount);
            }
        }

        private void OnGainScales(ResourceChangeRecord record) {
            if(HasTag(BeastTag.ShootsMissiles)) {
                attackCount.GainMax(record.changeAmount, ResourceMaxBehaviour.KeepAmount);
            }
        }

        private void OnGainHealth(ResourceChangeRecord record) {
            if(HasTag(BeastTag.Swarm)) {
                attackCount.GainMax(record.changeAmount, ResourceMaxBehaviour.KeepAmount);
            }
        }

        /// <summary>
        /// With Swarm, the attack count max follows health, matching the link set up in StartFight.
        /// </summary>
        private void OnLoseHealth(ResourceChangeRecord record) {
            if(HasTag(BeastTag.Swarm)) {
                attackCount.LoseMax(-record.changeAmount, ResourceMaxBehaviour.KeepAmount);
            }
        }
    }
}
