// ReSharper disable once CheckNamespace
namespace Resto.Front.Api.LanvaRen.PaymentService.Models
{
	/// <summary>
	/// Built by GetTerminals only for terminals whose status is "active", copying id, brand, model,
	/// serial number and description unchanged from the API item.
	/// </summary>
	internal class MollieTerminalData
	{
		public MollieTerminalData(string id, string brand, string model, string serialNumber, string description)
		{
			Id = id;
			Brand = brand;
			Model = model;
			SerialNumber = serialNumber;
			Description = description;
		}
		
		public string Id { get; set; }
		public string Brand { get; set; }
		public string Model { get; set; }
		public string SerialNumber { get; set; }
		public string Description { get; set; }
	}
}
