/*
 * Runs one expedition as a singleton. Awake builds the stat table, loads ability and potion
 * definitions from CSV, equips the Starter gear, prepares empty potion slots, builds the event
 * deck and opens the first beast choice. After that, other screens call back into it:
 * GotoNextEvent draws the next event string, and ShowZone switches to the matching zone
 * controller, leaving only that zone active. The stats and equipment dictionaries are the shared
 * state that views, beasts and potions read and change.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using CsvHelper;
using BeastBreaker.Resources;
using Vo;

namespace BeastBreaker.Prototype {
    public class ExpeditionProto : VoSingleton<ExpeditionProto> {
        public List<BeastData> beasts;

        public List<StatDefinition> statDefs;

        public TextAsset abilityCsv;
        public TextAsset potionCsv;

        [Header("Event Zones")]
        public ProtoRestViewController restZone;
        public ProtoShopViewController shopZone;
        public ProtoBranchViewController branchZone;
        public ProtoBeastViewController beastZone;
        public ProtoRewardViewController rewardZone;
        public ProtoGameOverViewController gameOverZone;
        public ProtoGameWinViewController gameWinZone;

        /// <summary>
        /// Keyed by StatDefinition.name; other code looks stats up by these strings, so the names
        /// must match exactly.
        /// </summary>
        public Dictionary<string, Stat> stats { get; private set; }

        /// <summary>
        /// Holds all six slots from Awake on, with null for an empty slot.
        /// </summary>
        public Dictionary<AbilityComponent, AbilityDefinition> equipment { get; private set; }

        [Header("Ability Slots")]
        public AbilityView slotBlade;
        public AbilityView slotHilt;
        public AbilityView slotOffHand;
        public AbilityView slotHelmet;
        public AbilityView slotArmor;
        public AbilityView slotTailCharm;

        public List<PotionDefinition> potions { get; private set; }
        [Header("Potion Slots")]
        public PotionView[] potionViews;

        public AimGoal aimGoal { get; set; }

        public List<AbilityDefinition> abilityDefs { get; private set; }
        public List<PotionDefinition> potionDefs { get; private set; }

        /// <summary>
        /// Event names drawn by GotoNextEvent; filled by SetupEvents.
        /// </summary>
        private VoDeck<string> events;

        public override void Awake() {
            base.Awake();

            stats = new Dictionary<string, Stat>();
            foreach(StatDefinition def in statDefs) {
                Stat stat = new Stat();

                stat.def = def;
                // Each stat gets two separate Resource objects with the same start, so fight
                // changes to value leave baseValue as the reset point; -1 is passed as the max
                // when the definition has none.
                stat.baseValue = new Resource(def.startingValue, def.hasMax ? def.startingMax : -1, def.canGoPastMax);
                stat.value = new Resource(def.startingValue, def.hasMax ? def.startingMax : -1, def.canGoPastMax);

                stats[def.name] = stat;

                def.statView.SetStat(stat, def.alwaysShow);
            }

            using(var reader = new StringReader(abilityCsv.text))
            using(var csv = new CsvReader(reader)) {
                // CsvHelper maps CSV columns to AbilityDefinition's properties by header name.
                abilityDefs = new List<AbilityDefinition>(csv.GetRecords<AbilityDefinition>());
            }

            using(var reader = new StringReader(potionCsv.text))
            using(var csv = new CsvReader(reader)) {
                potionDefs = new List<PotionDefinition>(csv.GetRecords<PotionDefinition>());
            }



            // Every slot is set empty first, so each key exists and each slot view shows its empty
            // layout before starter gear is added.
            equipment = new Dictionary<AbilityComponent, AbilityDefinition>();

            Equip(AbilityComponent.Blade, null);
            Equip(AbilityComponent.Hilt, null);
            Equip(AbilityComponent.OffHand, null);
            Equip(AbilityComponent.Helmet, null);
            Equip(AbilityComponent.Armor, null);
            Equip(AbilityComponent.TailCharm, null);

            // Abilities whose beast column is "Starter" are equipped; if two share a component,
            // the later row wins.
            foreach(var ability in abilityDefs) {
                if(ability.beast == "Starter") {
                    Equip(ability.component, ability);
                }
            }

            potions = new List<PotionDefinition>();

            // potions is kept parallel to potionViews, with one null entry per view.
            for(int i = 0; i < potionViews.Length; i++) {
                potions.Add(null);

                // j copies i so each handler keeps its own index; the for variable itself is
                // shared by all the lambdas.
                int j = i;

                var view = potionViews[i];

                view.SetPotion(null);

                view.onClick += (PotionDefinition potion) => { OnClickPotion(j, potion); };
            }

            // The first screen is a beast choice shown directly, before any event is drawn.
            SetupEvents();

            ChooseBeast();
        }

        /// <summary>
        /// Hides all seven zones and then shows the one passed in, so that zone ends active even
        /// though it was just hidden.
        /// </summary>
        private void ShowZone(GameObject zone) {
            restZone.gameObject.SetActive(false);
            shopZone.gameObject.SetActive(false);
            branchZone.gameObject.SetActive(false);
            beastZone.gameObject.SetActive(false);
            rewardZone.gameObject.SetActive(false);
            gameOverZone.gameObject.SetActive(false);
            gameWinZone.gameObject.SetActive(false);

            zone.SetActive(true);
        }

        /// <summary>
        /// The three Beast entries and one Calm entry are shuffled among themselves; Beast, Calm,
        /// Boss and Win are added after the shuffle.
        /// </summary>
        public void SetupEvents() {
            events = new VoDeck<string>();

            events.Add("Beast");
            events.Add("Beast");
            events.Add("Calm");
            events.Add("Beast");

            events.Shuffle();

            events.Add("Beast");
            events.Add("Calm");
            events.Add("Boss");
            events.Add("Win");
        }

        public void GotoNextEvent() {
            string drawn = events.Draw();

            // A string outside these four cases does nothing.
            switch(drawn) {
                case "Beast":
                    ChooseBeast();
                    break;
                case "Boss":
                    ChooseBoss();
                    break;
                case "Calm":
                    ChooseCalm();
                    break;
                case "Win":
                    ShowGameWin();
                    break;
            }
        }

        public void ShowRewards(ProtoBeast beast) {
            ShowZone(rewardZone.gameObject);

            rewardZone.ShowRewards(beast);
        }

        public void ChooseCalm() {
            ShowZone(branchZone.gameObject);

            branchZone.ShowCalm();
        }

        public void ChooseBeast() {
            ShowZone(branchZone.gameObject);

            branchZone.ShowBeasts();
        }

        public void ChooseBoss() {
            ShowZone(branchZone.gameObject);

            branchZone.ShowBoss();
        }

        public void FightBeast(BeastData beastData, int difficulty) {
            ShowZone(beastZone.gameObject);

            beastZone.LoadBeast(beastData, difficulty);
        }

        public void GoShopping() {
            ShowZone(shopZone.gameObject);

            shopZone.ShowChoices();
        }

        public void GoResting() {
            ShowZone(restZone.gameObject);

            restZone.ShowChoices();
        }

        public void ShowGameWin() {
            ShowZone(gameWinZone.gameObject);

            gameWinZone.ShowWin();
        }

        public void ShowGameOver() {
            ShowZone(gameOverZone.gameObject);
        }



        /// <summary>
        /// Updates the equipment dictionary and the matching slot view; null empties the slot.
        /// </summary>
        public void Equip(AbilityComponent slot, AbilityDefinition ability) {
            equipment[slot] = ability;

            switch(slot) {
                case AbilityComponent.Blade:
                    slotBlade.SetAbility(ability);
                    break;
                case AbilityComponent.Hilt:
                    slotHilt.SetAbility(ability);
                    break;
                case AbilityComponent.OffHand:
                    slotOffHand.SetAbility(ability);
                    break;
                case AbilityComponent.Helmet:
                    slotHelmet.SetAbility(ability);
                    break;
                case AbilityComponent.Armor:
                    slotArmor.SetAbility(ability);
                    break;
                case AbilityComponent.TailCharm:
                    slotTailCharm.SetAbility(ability);
                    break;
            }
        }

        public void StartFight() {
            ResetFightStats();
        }

        /// <summary>
        /// Restores every non-persistent stat from its base values: first the max, when there is
        /// one, then the amount, so the amount is set against the base max.
        /// </summary>
        public void ResetFightStats() {
            foreach(var kv in stats) {
                if(kv.Value.def.isPersistent) {
                    continue;
                }
                var stat = kv.Value;
                if(stat.baseValue.hasMax) {
                    stat.value.SetMax(stat.baseValue.max, ResourceMaxBehaviour.KeepAmount);
                }
                stat.value.SetAmount(stat.baseValue.amount);
            }
        }

        /// <summary>
        /// Compares the enum name of each beast's type with the string and passes the matches to
        /// PickRandom.
        /// </summary>
        public BeastData GetBeastFromType(string type) {
            List<BeastData> beasts = new List<BeastData>();

            foreach(var beast in this.beasts) {
                if(beast.type.ToString() == type) {
                    beasts.Add(beast);
                }
            }

            return beasts.PickRandom();
        }

        public List<AbilityDefinition> GetAbilitiesFromBeast(string beastType) {
            return abilityDefs.Where((AbilityDefinition a) => { return a.beast == beastType; }).ToList();
        }

        /// <summary>
        /// Compares by reference against the six slots; passing null returns true while any slot is
        /// empty.
        /// </summary>
        public bool HasAbility(AbilityDefinition ability) {
            return equipment.Values.Any((AbilityDefinition a) => { return a == ability; });
        }

        /// <summary>
        /// Applies the potion's effect to the named stat, logs it, then clears both the view and
        /// the list entry at that index. Example: modAmnt 3 without doesModMax adds 3 to the stat's
        /// amount and logs +3.
        /// </summary>
        private void OnClickPotion(int index, PotionDefinition potion) {
            var stat = stats[potion.stat];

            if(potion.doesModMax) {
                stat.value.GainMax(potion.modAmnt, ResourceMaxBehaviour.GainDifference);
                EventLog.I.Log($"<color=green>Gained <b>+{potion.modAmnt} max {stat.def.name}</b>!</color>");
            } else {
                stat.value.Gain(potion.modAmnt);
                EventLog.I.Log($"<color=green>Gained <b>+{potion.modAmnt} {stat.def.name}</b>!</color>");
            }

            potionViews[index].SetPotion(null);
            potions[index] = null;
        }
    }
}
