/*
 * Holds the car models a random draw can produce, each with a weight, and a separate table of coin
 * prices. CarExtract is the public draw. It picks a car uniformly from carList and keeps it with a
 * chance equal to its weight, retrying until one is kept, so over many draws each car appears in
 * proportion to its weight. CoinPrice and PurchaseList read the price table, whose keys are the
 * same model names as carList.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SelvaTec.Common
{
	public class CommonCarManager
	{
		#region Variable

		/// <summary>
		/// These are keep chances for the draw. A weight of 1 keeps the car every time it is
		/// picked; 0.5 keeps it half the time.
		/// </summary>
		private const	float		GRADE_C		=	1f;
		private const	float		GRADE_B		=	0.8f;
		private const	float		GRADE_A		=	0.5f;
		private const	float		GRADE_S		=	0.2f;
		private const	float		GRADE_SS	=	0.1f;
		private	const	float		GRADE_NEW_SS	=	0.03f;

		private static	CommonCarManager	_instance;

		public static CommonCarManager Instance 
		{
			get 
			{
				if (_instance == null) 
				{
					_instance	= new CommonCarManager();
				}
				
				return _instance;
			}
		}

		/// <summary>
		/// An immutable pair of model name and weight, set only through the constructor.
		/// </summary>
		private struct Car
		{
			private string		model;
			private	float		popProb;
			
			public Car(string m, float p)
			{
				model		= m;
				popProb		= p;
			}
			
			public string	Model { get { return model; } }
			public float	PopProb { get { return popProb; } }
		}

		private List<Car>	carList;

		private Dictionary<string, int>	CarCoin;

		/// <summary>
		/// Returns the dictionary itself, so a caller that edits it changes what CoinPrice reports.
		/// </summary>
		public Dictionary<string, int> PurchaseList { get { return CarCoin; } }
		
		#endregion

		public CommonCarManager ()
		{
			// Each entry is equally likely to be picked before its weight is applied, so a model
			// listed twice would come up twice as often.
			carList    = new List<Car>()
			{
				new Car("Car2", GRADE_C),
				new Car("Car3", GRADE_C),
				new Car("Car4", GRADE_C),
				new Car("Car5", GRADE_C),
				new Car("Car6", GRADE_C),
				new Car("Car7", GRADE_C),
				new Car("Car8", GRADE_C),
				new Car("Car9", GRADE_C),
				new Car("Car11", GRADE_C),
				new Car("Car12", GRADE_C),
				new Car("Car13", GRADE_C),
				new Car("Car14", GRADE_C),
				new Car("Car15", GRADE_B),
				new Car("Car16", GRADE_B),
				new Car("Car17", GRADE_B),
				new Car("Car18", GRADE_B),
				new Car("Car20", GRADE_B),
				new Car("Car21", GRADE_B),
				new Car("Car22", GRADE_B),
				new Car("Car23", GRADE_B),
				new Car("Car24", GRADE_A),
				new Car("Car26", GRADE_A),
				new Car("Car27", GRADE_A),
				new Car("Car30", GRADE_A),
				new Car("Car31", GRADE_S),
				new Car("Car34", GRADE_S),
				new Car("Car35", GRADE_S),
				new Car("Car36", GRADE_S),
				new Car("Car37", GRADE_S),
				new Car("Car38", GRADE_SS),
				new Car("Car39", GRADE_A),
				new Car("Car41", GRADE_S),
				new Car("Car42", GRADE_S),
				new Car("Car43", GRADE_S),
				new Car("Car44", GRADE_SS),
				new Car("Car45", GRADE_SS),
				new Car("Car46", GRADE_SS),
				new Car("Car47", GRADE_SS),
				new Car("Car48", GRADE_SS),
				new Car("Car49", GRADE_SS),
				new Car("Car55", GRADE_SS),
				new Car("Car56", GRADE_SS),
				new Car("Car57", GRADE_NEW_SS),
			};

			CarCoin	= new Dictionary<string, int>{
				{ "Car2",		10000	},
				{ "Car3",		10000	},
				{ "Car4",		10000	},
				{ "Car5",		10000	},
				{ "Car6",		10000	},
				{ "Car7",		10000	},
				{ "Car8",		10000	},
				{ "Car9",		10000	},
				{ "Car11",		10000	},
				{ "Car12",		10000	},
				{ "Car13",		10000	},
				{ "Car14",		10000	},
				{ "Car15",		10000	},
				{ "Car16",		10000	},
				{ "Car17",		12000	},
				{ "Car18",		12000	},
				{ "Car20",		12000	},
				{ "Car21",		12000	},
				{ "Car22",		15000	},
				{ "Car23",		15000	},
				{ "Car24",		15000	},
				{ "Car26",		17000	},
				{ "Car27",		17000	},
				{ "Car30",		17000	},
				{ "Car31",		17000	},
				{ "Car34",		17000	},
				{ "Car35",		17000	},
				{ "Car36",		20000	},
				{ "Car37",		20000	},
				{ "Car38",		20000	},
				{ "Car39",		20000	},
				{ "Car41",		30000	},
				{ "Car42",		30000	},
				{ "Car43",		30000	},
				{ "Car44",		30000	},
				{ "Car45",		30000	},
				{ "Car46",		30000	},
				{ "Car47",		30000	},
				{ "Car48",		30000	},
				{ "Car49",		30000	},
				{ "Car55",		30000	},
				{ "Car56",		30000	},
				{ "Car57",		50000	},
			};
		}

		public string CarExtract()
		{
			return GetRandomModel2();
		}
		
		private string SimpleRandomModel()
		{
			string	result	= string.Empty;
			
			int	index	= Random.Range(0, carList.Count);
			
			result	= carList[index].Model;
			
			return result;
		}
		
		/// <summary>
		/// Rejection sampling: rand is uniform over 0 to 99, and values at or above the border keep
		/// the car. For a 0.5 car the border is 50, so 50 of the 100 values keep it; for a 1 car
		/// the border is 0, so it is always kept. Because GRADE_C entries are kept on every pick,
		/// the loop ends by the time one of them is chosen.
		/// </summary>
		private string GetRandomModel2()
		{
			string	result	= string.Empty;

			while(true){
				int	index	= Random.Range(0, carList.Count);
				
				Car	unit	= carList[index];
				
				int popInBorder	= (int)(100 - (unit.PopProb * 100));
				
				int	rand	= Random.Range(0, 100);
				
				if(rand >= popInBorder)
				{
					result	= unit.Model;
					
					break;
				}
			}

			return result;
		}
		
		/// <summary>
		/// Alternative draw: the index is the last of 1 to 9 uniform picks, which is still uniform,
		/// and tryTimes is at least 1, so index is always set. The car is kept when at least 3 of 5
		/// random values fall inside a window whose width is 100 times the weight and whose start
		/// is random.
		/// </summary>
		private string GetRandomModel()
		{
			string	result	= string.Empty;
			
			while(true)
			{
				Debug.Log("Start ----------------------------------- ");

				int	index	= -1;

				int tryTimes	= Random.Range(1, 10);

				for(int i = 0; i < tryTimes; i ++)
				{
					index	= Random.Range(0, carList.Count);
				}

				Debug.Log("Car Index : " + index);

				if(index != -1)
				{
					Car	unit	= carList[index];
					
					string	model	= unit.Model;
					
					float	prob	= unit.PopProb;
					
					int	max	= (int)(100 * prob);
					
					bool	overFlow	= false;
					
					int	staBorderMin	= Random.Range(0,100);
					
					int	staBorderMax	= staBorderMin + max;
					
					int	endBorderMin	= 0;
					
					int	endBorderMax	= 0;
					
					// A window that runs past 100 wraps to the start of the range. With weight 0.5
					// the width is 50, and a start of 70 gives 70 to 99 plus 0 to 19, so the
					// covered width stays 50.
					if((staBorderMax - 100) > 0)
					{
						overFlow	= true;
						endBorderMax	= staBorderMax - 100;
						staBorderMax	= 100;
					}
					
					int	sucessTimes		= 0;
					
					for(int i = 0; i < 5; i ++)
					{
						int	rand	= Random.Range(0,100);
						
						if(!overFlow)
						{
							if(staBorderMin <= rand && staBorderMax > rand)
							{
								sucessTimes	++;
							}
						}else{
							if((staBorderMin <= rand && staBorderMax > rand) || (endBorderMin <= rand && endBorderMax > rand))
							{
								sucessTimes	++;
							}
						}
					} 

					if(sucessTimes >= 3)
					{
						result	= model;
						break;
					}
				}
			}
			
			Debug.Log("Car > " + result);
			
			return result;
		}

		/// <summary>
		/// A name not in the table gives 0. A null name throws from ContainsKey.
		/// </summary>
		public int CoinPrice(string carName)
		{
			int	price	= 0;

			if(CarCoin.ContainsKey(carName))
			{
				price	= CarCoin[carName];
			}

			return price;
		}
	}
}
