/*
 * Declares the prototype's enumerations for aim goals, persistent stats, rarities, equipment
 * slots, beast tags and beast types.
 */
namespace BeastBreaker.Prototype
{
	public enum AimGoal
	{
		Safety,
		Danger,
		Money,
	}

	public enum PersistentStat
	{
		Precision,
		Pickup,
		Speed,
	}

	/// <summary>
	/// Each number is the count of copies the shop puts in its draw decks, so a Common definition
	/// is drawn four times as often as a Rare one.
	/// </summary>
	public enum Rarity
	{
		None = 0,
		Common = 4,
		Uncommon = 2,
		Rare = 1,
	}

	public enum AbilityComponent
	{
		None,
		Blade,
		Hilt,
		OffHand,
		Helmet,
		Armor,
		TailCharm,
	}

	public enum BeastTag
	{
		None,
		HardToAvoid,
		HighDamage,
		HighScales,
		Swarm,
		ManyAttacks,
		LowersSpeed,
		SmallCore,
		ShootsBullets,
		ShootsMissiles,
		BLANK,
		StrongCore,
		LowersMana,
		CoveredInCircles,
		CoveredInChambers,
		ExtraMoney,
		CoresThatDamage,
		ScalesThatDamage,
		Heals,
		IncreasesDamage
	}

	public enum BeastType
	{
		None,
		Speed,
		Damage,
		Mana,
		Stun,
		Block,
		Actions,
		StopFlee,
		Precision,
		AOE,
		Parry,
		Pickup,
		Pierce,
	}
}
