/*
 * Plain data models: a fixed list of charge codes that BalanceConfigModel matches its
 * SelectedChargeCode setting against, and a service event item with a display brush.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace BJJ.Base.Model {
	public class ChargeCodeModel
	{
		/// <summary>
		/// This is one shared, mutable list, so adding or editing an entry changes what every later
		/// lookup sees.
		/// </summary>
		public static List<ChargeCodeModel> DefaultChargeCode
		{
			get;
		} = new List<ChargeCodeModel> {
			new ChargeCodeModel { Code = "1", Name = "普通充值" },
			new ChargeCodeModel { Code = "2", Name = "会员充值" }
		};

		public String Code
		{
			get; set;
		}

		public String Name
		{
			get; set;
		}
	}

	public class ServicesEventsItemModel
	{
		/// <summary>
		/// The constructor does not set DurationColor, so it stays null until it is assigned.
		/// </summary>
		public ServicesEventsItemModel(int id, int probability, String name, double reward, int duration)
		{
			Id = id;
			Probability = probability;
			Name = name;
			Reward = reward;
			Duration = duration;
		}

		public int Id
		{
			get; set;
		}

		public int Probability
		{
			get; set;
		}

		public String Name
		{
			get; set;
		}

		public double Reward
		{
			get; set;
		}

		public int Duration
		{
			get; set;
		}

		public Brush DurationColor
		{
			get; set;
		}
	}
}
