using System;
namespace JalmeTro.ClubAccounting.JALVEFEN
{
	//Struct to hold the values of a Purchases transaction
	public struct Purchases
	{
		public DateTime date;
		public decimal shares;
		public decimal costbasispershare;
		public decimal currentvalue;
		public bool select;
		public decimal withdrawalAmount; //the amount of the currentvalue that will be withdrawn
	}	

	public struct SecurityInfo
	{
		public int id;
		public decimal price;
		public decimal shares;
	}
}
