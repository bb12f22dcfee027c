	/// <summary>
	/// Attribute text keys 0 to 17 in listing order; None sits apart at 999, outside that run, so a
	/// zero-initialized value reads as MaxHp, not None.
	/// </summary>
	public enum LanguageAttriType
	{
		MaxHp = 0,
		Attack = 1,
		Accelerate = 2,
		MaxSpeed = 3,
		BeginSpd = 4,
		MaxNitro = 5,
		JumpHeight = 6,
		FallSpd = 7,
		FallSlipSpd = 8,
		ResultNitro = 9,
		ItemNitro = 10,
		GoldAddition = 11,
		ScoreAddition = 12,
		ExpAddition = 13,
		QTESpd = 14,
		NitroConsume = 15,
		InitalNitro = 16,
		NitroSprintAddition = 17,
		None = 999,
	}
