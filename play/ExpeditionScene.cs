// The ExpeditionProto scene, built in code as Unity's scene file would build it: every object with its
// components and serialized fields, all wired before the scene wakes. Registered with the stand-in's
// SceneManager, so that the restart buttons load it again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
    public static class ExpeditionScene {
        /// <summary>
        /// Top object of the most recently built scene. Build replaces it on each load, and
        /// Program's Screen searches under it for texts and buttons.
        /// </summary>
        public static GameObject root { get; private set; }

        // name, starting value, starting max (-1: none), persistent, always shown
        private static readonly (string, int, int, bool, bool)[] stats = {
            ("Health", 20, 20, true, true), ("Actions", 3, 3, false, true), ("Shards", 10, -1, true, true),
            ("Damage", 1, -1, false, true), ("Speed", 3, -1, true, true), ("Block", 0, -1, false, false),
            ("AOE", 0, -1, false, false), ("Stun", 0, -1, false, false), ("Parry", 0, -1, false, false),
            ("Pierce", 0, -1, false, false), ("Pickup", 1, -1, true, false), ("Mana", 0, -1, false, false),
            ("Precision", 0, -1, true, false),
        };

        /// <summary>
        /// Each pair becomes a BeastData with that name and type, in this order, for the
        /// expedition's beasts list.
        /// </summary>
        private static readonly (string, BeastType)[] beasts = {
            ("Thornback Boar", BeastType.Damage), ("Dart Lizard", BeastType.Speed),
            ("Stonejaw", BeastType.Stun), ("Razorwing", BeastType.Speed),
        };

        /// <summary>
        /// Generator turns each triple into a BeastTagData with id, displayName and displayHint;
        /// here the hints are only display text.
        /// </summary>
        private static readonly (BeastTag, string, string)[] tags = {
            (BeastTag.HardToAvoid, "Hard to Avoid", "Its attacks are much harder to avoid."),
            (BeastTag.HighDamage, "High Damage", "Its attacks deal 2 more damage."),
            (BeastTag.HighScales, "High Scales", "It has 5 more scales."),
            (BeastTag.Swarm, "Swarm", "Little health, one attack for each health left, 1 less damage."),
            (BeastTag.ManyAttacks, "Many Attacks", "2 more attacks, 1 less damage."),
            (BeastTag.LowersSpeed, "Lowers Speed", "You lose 1 Speed when the fight starts."),
            (BeastTag.SmallCore, "Small Core", "Its core is harder to hit."),
            (BeastTag.ShootsBullets, "Shoots Bullets", "A bounce that misses the core may hit a bullet for 1 damage."),
            (BeastTag.ShootsMissiles, "Shoots Missiles", "5 more attacks, 1 less damage; each scale removed takes one away."),
            (BeastTag.StrongCore, "Strong Core", "5 more health."),
            (BeastTag.LowersMana, "Lowers Mana", "Drains 1 Mana at the start of your turn."),
            (BeastTag.CoveredInCircles, "Covered in Circles", "Its scales hide the core more; its attacks are a little harder to avoid."),
            (BeastTag.CoveredInChambers, "Covered in Chambers", "Your abilities bounce twice as often."),
            (BeastTag.ExtraMoney, "Extra Money", "Each scale removed drops 2 shards."),
            (BeastTag.CoresThatDamage, "Cores that Damage", "Hitting its core may hurt you for 1."),
            (BeastTag.ScalesThatDamage, "Scales that Damage", "Removing a scale may hurt you for 1."),
            (BeastTag.Heals, "Heals", "Heals 2 health at the start of your turn."),
            (BeastTag.IncreasesDamage, "Increases Damage", "Its attack damage rises by 1 each turn."),
        };

        /// <summary>
        /// Maps the scene name to Build. SceneManager.LoadScene destroys the current roots and then
        /// calls it, so every load, a restart included, builds fresh objects. This must run before
        /// the first load, because an unregistered name is a missing dictionary key and throws.
        /// </summary>
        public static void Register() {
            SceneManager.scenes["ExpeditionProto"] = Build;
        }

        /// <summary>
        /// The root stays inactive while everything is created and wired, since Awake and OnEnable
        /// go only to behaviours active in the hierarchy. No script wakes until the last line, when
        /// every field is already set.
        /// </summary>
        private static void Build() {
            root = new GameObject("ExpeditionProto");
            root.SetActive(false);
            // Pool templates live under this inactive holder, so they never wake themselves; the
            // copies a pool makes are placed under that pool instead.
            Transform prefabs = Child(root.transform, "Prefabs").transform;
            prefabs.gameObject.SetActive(false);

            Fill(Add<EventLog>(root.transform, "EventLog"));

            Transform statPanel = Child(root.transform, "Stats").transform;
            // One StatDefinition per stats row, each with its own StatView named after the stat. A
            // starting max of -1 gives hasMax false: Health (20, 20) gets a max of 20, while
            // Shards (10, -1) has none.
            var statDefs = stats.Select(s => new StatDefinition() {
                name = s.Item1, color = new Color(1f, 1f, 1f), startingValue = s.Item2, hasMax = s.Item3 >= 0, startingMax = s.Item3,
                isPersistent = s.Item4, alwaysShow = s.Item5, statView = Fill(Add<StatView>(statPanel, s.Item1)),
            }).ToList();

            Transform equipment = Child(root.transform, "Equipment").transform;
            // Skip(1) drops the first AbilityComponent value in GetValues order, and each
            // remaining value gets an AbilityView named after it. The slot fields below take this
            // list by position, 0 to 5, so the enum's order decides which view becomes which slot;
            // fewer than seven values would throw there.
            var slots = Enum.GetValues<AbilityComponent>().Skip(1).Select(c => Fill(Add<AbilityView>(equipment, c.ToString()))).ToList();

            Transform potionPanel = Child(root.transform, "Potions").transform;
            var potionViews = Enumerable.Range(1, 3).Select(i => Fill(Add<PotionView>(potionPanel, $"Potion {i}"))).ToArray();

            // Zones are inactive children of the root, so they stay asleep when the root is
            // activated.
            var rest = Zone<ProtoRestViewController>("Rest");
            rest.button = Button(rest.transform, "Rest");

            var shopView = Zone<ProtoShopView>("Shop");
            // Each pool template is filled once, under Prefabs. Copying a template maps its filled
            // fields onto the copy's own children.
            shopView.potionPool = Pool(shopView.transform, "Potions", Fill(Add<PotionView>(prefabs, "ShopPotion")));
            shopView.abilityPool = Pool(shopView.transform, "Abilities", Fill(Add<AbilityView>(prefabs, "ShopAbility")));
            shopView.finishButton = Button(shopView.transform, "Finish");
            var shop = shopView.gameObject.AddComponent<ProtoShopViewController>();

            var branchView = Zone<ProtoBranchView>("Branch");
            branchView.branchPool = Pool(branchView.transform, "Choices", Fill(Add<BranchButtonView>(prefabs, "Choice")));
            var branch = branchView.gameObject.AddComponent<ProtoBranchViewController>();

            var beastView = Zone<ProtoBeastView>("Beast");
            beastView.tagPool = Pool(beastView.transform, "Tags", Fill(Add<ProtoBeastTagView>(prefabs, "Tag")));
            // This runs after tagPool is set: Fill leaves non-null fields alone, so the wired pool
            // is kept and only the empty fields get new children.
            Fill(beastView);
            var beast = beastView.gameObject.AddComponent<ProtoBeastViewController>();
            beast.beastGenerator = Generator(beastView.transform);
            // These are the same AbilityView objects as the equipment slots, not copies.
            beast.abilityButtons = slots;
            beast.endTurnButton = Button(beastView.transform, "Beast Turn");
            beast.aimButton = Button(beastView.transform, "Change Aim");

            var rewardView = Zone<ProtoRewardView>("Reward");
            rewardView.rewardPool = Pool(rewardView.transform, "Rewards", Fill(Add<AbilityView>(prefabs, "Reward")));
            rewardView.skipRewardButton = Button(rewardView.transform, "Skip Reward");
            var reward = rewardView.gameObject.AddComponent<ProtoRewardViewController>();

            var gameOver = Zone<ProtoGameOverViewController>("GameOver");
            gameOver.button = Button(gameOver.transform, "Restart");

            var gameWin = Zone<ProtoGameWinViewController>("GameWin");
            gameWin.button = Button(gameWin.transform, "Play Again");

            // Added as the root's last child. Behaviours wake in hierarchy order, so the log,
            // stats, equipment and potions are awake before the expedition's Awake and OnEnable.
            var expedition = Add<ExpeditionProto>(root.transform, "Expedition");
            expedition.beasts = beasts.Select(b => new BeastData() { name = b.Item1, type = b.Item2 }).ToList();
            expedition.statDefs = statDefs;
            expedition.abilityCsv = Data("ProtoAbilities.csv");
            expedition.potionCsv = Data("ProtoPotions.csv");
            expedition.restZone = rest;
            expedition.shopZone = shop;
            expedition.branchZone = branch;
            expedition.beastZone = beast;
            expedition.rewardZone = reward;
            expedition.gameOverZone = gameOver;
            expedition.gameWinZone = gameWin;
            expedition.slotBlade = slots[0];
            expedition.slotHilt = slots[1];
            expedition.slotOffHand = slots[2];
            expedition.slotHelmet = slots[3];
            expedition.slotArmor = slots[4];
            expedition.slotTailCharm = slots[5];
            expedition.potionViews = potionViews;

            // Wakes the scene: one behaviour after another gets Awake and then OnEnable. The zones
            // and Prefabs stay inactive.
            root.SetActive(true);
        }

        /// <summary>
        /// A generator on its own child of the beast zone, with fixed min, max and add values for
        /// health, scales, flee, attack count and attack damage, and one tag entry per tags row.
        /// </summary>
        private static ProtoBeastGenerator Generator(Transform parent) {
            var generator = Add<ProtoBeastGenerator>(parent, "Generator");
            generator.healthMin = 6;
            generator.healthMax = 10;
            generator.healthAdd = 3;
            generator.scalesMin = 3;
            generator.scalesMax = 6;
            generator.scalesAdd = 1;
            generator.fleeMin = 5;
            generator.fleeMax = 7;
            generator.attackCountMin = 1;
            generator.attackCountMax = 2;
            generator.attackDamageMin = 1;
            generator.attackDamageMax = 2;
            generator.tags = tags.Select(t => new BeastTagData() { id = t.Item1, displayName = t.Item2, displayHint = t.Item3 }).ToList();
            return generator;
        }

        /// <summary>
        /// Reads the file from Assets/ProtoExpeditionMode under the program's base directory.
        /// File.ReadAllText throws if the file is missing, which stops the build.
        /// </summary>
        private static TextAsset Data(string file) {
            return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "ProtoExpeditionMode", file)));
        }

        /// <summary>
        /// A new GameObject starts as a scene root. SetParent takes it off the root list and
        /// appends it to the parent's children, so creation order is hierarchy order.
        /// </summary>
        private static GameObject Child(Transform parent, string name) {
            var child = new GameObject(name);
            child.transform.SetParent(parent);
            return child;
        }

        private static T Add<T>(Transform parent, string name) where T : Component {
            return Child(parent, name).AddComponent<T>();
        }

        private static T Zone<T>(string name) where T : Component {
            var zone = Child(root.transform, name);
            zone.SetActive(false);
            return zone.AddComponent<T>();
        }

        /// <summary>
        /// Creates a Button object named after the caption, with a child text holding that caption;
        /// Screen's Label reads this text as the button's label.
        /// </summary>
        private static Button Button(Transform parent, string caption) {
            var button = Add<Button>(parent, caption);
            Add<TMP_Text>(button.transform, caption).text = caption;
            return button;
        }

        private static PrefabPool Pool(Transform parent, string name, Component prefab) {
            var pool = Add<PrefabPool>(parent, name);
            pool.prefab = prefab.gameObject;
            return pool;
        }

        // Gives every empty Component or GameObject field an object of its own, as the scene's hierarchy does:
        // a view's parts go inside its fullObject when it has one, and its button is that holder itself,
        // so the texts inside a button are its label.
        private static T Fill<T>(T component) where T : Component {
            var fields = component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            // When there is exactly one TMP_Text field, its object takes the component's own
            // object name instead of the field name. For example, a view on an object named Health
            // gets a text child named Health.
            bool oneText = fields.Count(f => f.FieldType == typeof(TMP_Text)) == 1;

            // false sorts before true, so GameObject fields are filled first. A fullObject field
            // therefore already exists when holder is looked up for the other fields.
            foreach(var field in fields.OrderBy(f => f.FieldType != typeof(GameObject))) {
                if(field.GetValue(component) != null) {
                    continue;
                }
                var holder = (fields.FirstOrDefault(f => f.Name == "fullObject")?.GetValue(component) as GameObject)?.transform ?? component.transform;
                if(field.FieldType == typeof(GameObject)) {
                    // GameObject fields, fullObject included, go directly under the component's
                    // object, never under holder.
                    field.SetValue(component, Child(component.transform, field.Name));
                }
                else if(field.FieldType == typeof(Button)) {
                    // No child is made here: the Button goes on holder itself, so every text later
                    // created under holder lies inside the button.
                    field.SetValue(component, holder.gameObject.AddComponent<Button>());
                }
                else if(typeof(Component).IsAssignableFrom(field.FieldType)) {
                    // Any other component type gets a new child of holder, which is filled in
                    // turn. Fields of other types, such as numbers or lists, are left as they are.
                    string name = oneText && field.FieldType == typeof(TMP_Text) ? component.gameObject.name : field.Name;
                    field.SetValue(component, Fill(Child(holder, name).AddComponent(field.FieldType)));
                }
            }
            return component;
        }
    }
}
