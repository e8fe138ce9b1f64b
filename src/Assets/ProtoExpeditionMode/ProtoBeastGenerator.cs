/*
 * Builds ProtoBeast instances from BeastData and a difficulty. Awake fills and shuffles a tag deck
 * once, and every GenerateBeast call draws difficulty-many tags from that same deck, so draws
 * continue through it across beasts. Five random draws, rescaled with VoHelp.Delerp against the
 * lowest and highest of them, place each base stat between its min and max. Each difficulty level
 * above 1 then adds that stat's Add value.
 */
using System.Collections.Generic;
using BeastBreaker.Resources;
using UnityEngine;
using Vo;

namespace BeastBreaker.Prototype {
    [System.Serializable]
    public class BeastTagData {
        public string displayName;
        public BeastTag id;
        public string displayHint;
    }

    public class ProtoBeastGenerator : MonoBehaviour {
        [Header("Base Stats")]
        public int healthMin;
        public int healthMax;
        public int healthAdd;

        public int scalesMin;
        public int scalesMax;
        public int scalesAdd;

        public int fleeMin;
        public int fleeMax;
        public int fleeAdd;

        public int attackCountMin;
        public int attackCountMax;
        public int attackCountAdd;

        public int attackDamageMin;
        public int attackDamageMax;
        public int attackDamageAdd;

        [Header("Tags")]
        public List<BeastTagData> tags;

        /// <summary>
        /// Must exist before GenerateBeast runs, so Awake has to run first.
        /// </summary>
        public VoDeck<BeastTagData> tagDeck { get; private set; }

        private void Awake() {
            tagDeck = new VoDeck<BeastTagData>();

            foreach(var tag in tags) {
                tagDeck.Add(tag);
            }

            tagDeck.Shuffle();
        }

        public ProtoBeast GenerateBeast(BeastData data, int difficulty) {
            ProtoBeast result = new ProtoBeast();

            result.name = data.name;
            result.type = data.type.ToString();

            for(int i = 0; i < difficulty; i++) {
                result.tags.Add(tagDeck.Draw());
            }

            int count = 5;
            float[] randDist = new float[count];

            // Five draws, one per stat, used in the order health, scales, flee, attack count,
            // attack damage.
            float minRand = float.MaxValue;
            float maxRand = float.MinValue;
            for(int i = 0; i < count; i++) {
                randDist[i] = Random.value;

                minRand = Mathf.Min(minRand, randDist[i]);
                maxRand = Mathf.Max(maxRand, randDist[i]);
            }

            float[] delerpdValues = new float[count];
            for(int i = 0; i < count; i++) {
                delerpdValues[i] = VoHelp.Delerp(minRand, maxRand, randDist[i]);
            }

            // Example: healthMin 8, healthMax 12 and a rescaled 0.5 give 10, and at difficulty 3
            // with healthAdd 2 this becomes 14. Difficulty 1 adds nothing; difficulty 0 subtracts
            // one healthAdd.
            int hp = Mathf.RoundToInt(Mathf.Lerp(healthMin, healthMax, delerpdValues[0]));
            hp += healthAdd * (difficulty - 1);
            result.health = new Resource(hp, hp);

            int scales = Mathf.RoundToInt(Mathf.Lerp(scalesMin, scalesMax, delerpdValues[1]));
            scales += scalesAdd * (difficulty - 1);
            result.scaleCount = new Resource(scales, scales);

            int flee = Mathf.RoundToInt(Mathf.Lerp(fleeMin, fleeMax, delerpdValues[2]));
            flee += fleeAdd * (difficulty - 1);

            // Difficulty exactly 4 gets two extra flee.
            if(difficulty == 4) {
                flee += 2;
            }

            // Flee is the only stat built with the third Resource argument set to true, and attack
            // damage is built without a max.
            result.flee = new Resource(flee, flee, true);

            int attackCount = Mathf.RoundToInt(Mathf.Lerp(attackCountMin, attackCountMax, delerpdValues[3]));
            attackCount += attackCountAdd * (difficulty - 1);
            result.attackCount = new Resource(attackCount, attackCount);

            int attackDamage = Mathf.RoundToInt(Mathf.Lerp(attackDamageMin, attackDamageMax, delerpdValues[4]));
            attackDamage += attackDamageAdd * (difficulty - 1);
            result.attackDamage = new Resource(attackDamage);

            result.moneyOnGround = new Resource(0);

            result.stunAttackCount = new Resource(0);

            return result;
        }
    }
}
