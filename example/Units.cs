// The units: eight heroes made as prefabs with their abilities, the beast, and the enemies.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The stats and layout a unit is made from. Make copies them into a UnitController.
    /// </summary>
    public class UnitStats
    {
        public string name, timeline = "", type = "", dmgTag;
        /// <summary>
        /// x and y are the start position, and power becomes the weapon's power.
        /// </summary>
        public float x, y, HP, MP, attack, mAttack, defense, mDefense, movement, range, power;
        /// <summary>
        /// These become the defense and mDefense of the unit's Armor.
        /// </summary>
        public float armorDefense, armorMDefense;
        public List<Ability> actives = new List<Ability>();
        public List<Item> items = new List<Item>();
    }

    public static class Units
    {
        /// <summary>
        /// power goes to attack when dmgTag is "physical" and to mAttack when it is "magical". Any
        /// other tag leaves both at 0. Movement is always 3, while MP, power and the armor values
        /// stay 0.
        /// </summary>
        public static UnitStats Enemy(string name, string dmgTag, float x, float y, float hp, float power, float defense, float mDefense, float range)
            => new UnitStats
            {
                name = name, dmgTag = dmgTag, type = "Enemy", x = x, y = y, HP = hp, attack = dmgTag == "physical" ? power : 0,
                mAttack = dmgTag == "magical" ? power : 0, defense = defense, mDefense = mDefense, movement = 3, range = range,
            };

        /// <summary>
        /// Heroes stand in two columns beside the map. A y of 1 to 4 puts the hero at x = 11 and
        /// that y, and y 5 to 8 puts it at x = 12 and y - 4. For example, Robert (5) stands at (12,
        /// 1) and Marcus (8) at (12, 4).
        /// </summary>
        private static UnitStats Hero(string name, string timeline, string type, string dmgTag, float y, float hp, float mp,
            float attack, float mAttack, float defense, float mDefense, float movement, float range, params Ability[] actives)
            => new UnitStats
            {
                name = name, timeline = timeline, type = type, dmgTag = dmgTag, x = y < 5 ? 11 : 12, y = y < 5 ? y : y - 4, HP = hp, MP = mp,
                attack = attack, mAttack = mAttack, defense = defense, mDefense = mDefense, movement = movement, range = range, power = 2,
                armorDefense = 1, armorMDefense = 1, actives = new List<Ability>(actives),
            };

        /// <summary>
        /// Creates the ability as a ScriptableObject instance and copies in the shared fields that
        /// every ability subtype has.
        /// </summary>
        private static T Ability<T>(string name, string type, string target, string objTag, float manaCost, float range, string description, GameObject floatText)
            where T : Ability, new()
        {
            T ability = ScriptableObject.CreateInstance<T>();
            ability.name = name;
            ability.type = type;
            ability.target = target;
            ability.objTag = objTag;
            ability.manaCost = manaCost;
            ability.range = range;
            ability.description = description;
            ability.floatText = floatText;
            return ability;
        }

        /// <summary>The hero prefabs, standing beside the map to be picked.</summary>
        public static GameObject[] Heroes(GameObject floatText)
        {
            // The beast is made as its own prefab with the "Unit" tag. Its x and y are left at 0.
            SummonBeast summon = Ability<SummonBeast>("Summon Beast", "summon", "other", "Tile", 4, 1, "Calls a beast to a free tile nearby.", floatText);
            // The Beast has no timeline, and its mAttack and mDefense stay 0.
            summon.beast = Prefab(new UnitStats
            {
                name = "Beast", type = "offense", dmgTag = "physical", HP = 12, MP = 0, attack = 5, defense = 1, movement = 4, range = 1,
            });
            // After the name, the arguments run: timeline, type, dmgTag, slot y, hp, mp, attack,
            // mAttack, defense, mDefense, movement, range, then the abilities.
            var heroes = new[]
            {
                Hero("Nick", "tribal", "rounded", "physical", 1, 20, 8, 6, 1, 2, 1, 4, 1,
                    Ability<Unwind>("Unwind", "buff", "self", "", 0, 0, "Takes a breath. Nothing happens.", floatText),
                    Ability<ActionSurge>("Action Surge", "buff", "self", "", 4, 0, "Two more actions and a move this turn.", floatText)),
                Hero("Bridget", "medieval", "offense", "physical", 2, 22, 6, 7, 0, 3, 1, 3, 1,
                    Ability<Cleave>("Cleave", "aoe", "all", "Enemy", 3, 1, "Hits every enemy around for 80% damage.", floatText)),
                Hero("Brutus", "tribal", "defense", "physical", 3, 24, 6, 6, 0, 3, 0, 3, 1, summon),
                Hero("Colt", "modern", "offense", "physical", 4, 16, 6, 5, 0, 1, 1, 4, 2,
                    Ability<CoverFire>("Cover Fire", "targeted", "other", "Enemy", 3, 2, "60% damage; the target loses 3 attack for a turn.", floatText)),
                Hero("Robert", "medieval", "support", "physical", 5, 20, 6, 5, 1, 3, 2, 3, 1,
                    Ability<Inspire>("Inspire", "buff", "all", "", 3, 1, "+3 defense and resistance to allies around.", floatText)),
                Hero("Doc", "modern", "support", "magical", 6, 16, 8, 1, 5, 1, 3, 4, 1,
                    Ability<BoosterShot>("Booster Shot", "buff", "other", "Unit", 3, 1, "+5 attack and +2 movement, -5 defense.", floatText)),
                Hero("Julia", "future", "support", "magical", 7, 16, 8, 1, 5, 1, 3, 4, 1,
                    Ability<FirstAid>("First Aid", "buff", "other", "Unit", 2, 1, "Heals an ally by magic + 4.", floatText)),
                Hero("Marcus", "future", "offense", "magical", 8, 15, 8, 0, 6, 1, 3, 3, 2,
                    Ability<MagicMissile>("Magic Missile", "targeted", "other", "Enemy", 4, 2, "150% magic damage.", floatText)),
            };
            // Only the first hero, Nick, starts with an item.
            heroes[0].items.Add(ScriptableObject.CreateInstance<HealthPack>());
            heroes[0].items[0].name = "Health Pack";
            var prefabs = new GameObject[heroes.Length];
            // The returned array follows the order above, and Levels.Build instantiates the
            // prefabs in that order.
            for (int i = 0; i < heroes.Length; i++) prefabs[i] = Prefab(heroes[i]);
            return prefabs;
        }

        private static GameObject Prefab(UnitStats stats)
        {
            // The unit is made with the "Unit" tag and then passed to Engine.MakePrefab.
            GameObject unit = Make(stats, "Unit");
            Engine.MakePrefab(unit);
            return unit;
        }

        /// <summary>A unit: sprite, collider, HP and MP bars in child 0, Outline, 8 icons, area or projectile.</summary>
        public static GameObject Make(UnitStats s, string tag)
        {
            // The unit is unparented, so its start position is also its world position.
            GameObject unit = Obj(s.name, null, s.x, s.y, tag: tag);
            UnitController u = unit.AddComponent<UnitController>();
            unit.AddComponent<SpriteRenderer>().sprite = BlankSprite();
            unit.AddComponent<BoxCollider2D>();
            // Bars is the first child created, which keeps it at child 0.
            GameObject bars = Obj("Bars", unit);
            Bar("HP", bars, Color.red);
            Bar("MP", bars, Color.blue);
            // Player.Show finds this child by the name "Outline" and reads its colour.
            Obj("Outline", unit).AddComponent<SpriteRenderer>().color = Color.black;
            u.icons = new List<GameObject>();
            // Eight icon slots are made, all starting hidden.
            for (int i = 0; i < 8; i++) u.icons.Add(Obj("Icon" + i, unit, active: false));
            // These extras are chosen by name, not by ability: Bridget gets an area, and Colt and
            // Marcus get a projectile.
            if (s.name == "Bridget") u.area = Obj("Area", unit, active: false);
            if (s.name == "Colt" || s.name == "Marcus")
            {
                u.projectile = Obj("Projectile", unit, active: false);
                u.projectile.AddComponent<SpriteRenderer>();
            }
            u.timeline = s.timeline;
            u.type = s.type;
            u.dmgTag = s.dmgTag;
            u.HP = s.HP;
            u.MP = s.MP;
            u.attack = s.attack;
            u.mAttack = s.mAttack;
            u.defense = s.defense;
            u.mDefense = s.mDefense;
            u.movement = s.movement;
            u.range = s.range;
            u.weapon = new Weapon { power = s.power };
            u.armor = new Armor { defense = s.armorDefense, mDefense = s.armorMDefense };
            // Assigning a List copies the reference, so the unit and its UnitStats share one
            // actives list and one item list.
            u.actives = s.actives;
            u.passives = new List<Ability>();
            u.itemSlots = s.items;
            u.boostNum = new List<float>();
            u.boostStat = new List<string>();
            return unit;
        }

        /// <summary>
        /// A slider with a coloured Fill child is added under Bars. HP is added before MP, so their
        /// order among Bars' children is fixed.
        /// </summary>
        private static void Bar(string name, GameObject bars, Color color)
        {
            GameObject bar = Obj(name, bars);
            bar.AddComponent<Slider>();
            Obj("Fill", bar).AddComponent<Image>().color = color;
        }
    }
}
