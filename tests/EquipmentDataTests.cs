/*
 * Checks the data path through EquipmentInfo.xml in the test's base directory. One test follows
 * the first service item to its equipment and relay channels. The other parses the saved server
 * time and a bad date with FormulaParser.
 */
using BJJ.Business.AppData.AnalyseData;
using System;
using Xunit;

namespace Balance.Tests {
	/// <summary>
	/// The charge tab's data path on the shipped EquipmentInfo.xml.
	/// </summary>
	public class EquipmentDataTests
	{
		[Fact]
		public void ServiceItemLeadsToItsEquipmentAndRelayChannels()
		{
			ServiceItemModel serviceItem = new FileEquipmentInfoDB().RetrieveServiceItemModel()[0];
			SwitchEquipmentInfoModel switchEquipmentInfoModel = new SwitchEquipmentInfoModel();
			// The lookup matches the item's EquipmentItemID against each equipment's ServiceItemID
			// and takes the first match.
			EquipmentModel equipment = switchEquipmentInfoModel.GetEquipmentModelByServiceItem(serviceItem.EquipmentItemID);

			Assert.Equal("1,2", serviceItem.Get("ChargeTypeList"));
			Assert.Equal(11, equipment.EquipmentID);
			Assert.Equal(new[] { 1, 2 }, new FormulaParser().AddressToArr(equipment.IOAddress));
			// No equipment serves item 103, so FirstOrDefault gives null rather than throwing.
			Assert.Null(switchEquipmentInfoModel.GetEquipmentModelByServiceItem(103));
		}

		[Fact]
		public void StringToDateTimeReadsTheSavedRunStateAndGivesMinValueForBadText()
		{
			FormulaParser formulaParser = new FormulaParser();

			// EquipmentStateModel.Instance loads the file once per process, so this reads the run
			// state as it was at first access.
			Assert.Equal(new DateTime(2026, 8, 1, 8, 0, 0), formulaParser.StringToDateTime(EquipmentStateModel.Instance.RunInfo.ServerTime, "yyyy-MM-dd HH:mm:ss"));
			// Month 13 fails TryParseExact, which gives DateTime.MinValue instead of throwing an
			// exception.
			Assert.Equal(DateTime.MinValue, formulaParser.StringToDateTime("2026-13-01 08:00:00", "yyyy-MM-dd HH:mm:ss"));
		}
	}
}
