/// <summary>
/// Constants pair store product identifiers with integer costs. PackageList groups only the three
/// coin pack identifiers.
/// </summary>
public class ProductList
{
	public	const	string	UNLOCK			= "com.obveza.ios.birdlife.unlock";
	public	const	int		COST_UNLOCK		= 100;
	
	public	const	string	CONTINUE_TICKET	= "com.obveza.ios.birdlife.continueticket";

	
	public	const	string	DIAMOND_1		= "com.obveza.ios.birdlife.diamond1";
	public	const	string	DIAMOND_2		= "com.obveza.ios.birdlife.diamond2";
	public	const	string	DIAMOND_3		= "com.obveza.ios.birdlife.diamond3";
	public	const	string	DIAMOND_4		= "com.obveza.ios.birdlife.diamond4";
	public	const	string	DIAMOND_5		= "com.obveza.ios.birdlife.diamond5";
	public	const	string	DIAMOND_6		= "com.obveza.ios.birdlife.diamond6";
	
	
	/// <summary>
	/// Each COST_DIAMOND_n belongs to DIAMOND_n, and the costs rise from 120 to 9800.
	/// </summary>
	public	const	int		COST_DIAMOND_1	= 120;
	public	const	int		COST_DIAMOND_2	= 480;
	public	const	int		COST_DIAMOND_3	= 960;
	public	const	int		COST_DIAMOND_4	= 2000;
	public	const	int		COST_DIAMOND_5	= 4800;
	public	const	int		COST_DIAMOND_6	= 9800;
	
	public	const	string	STARTER_PACK	= "com.obveza.ios.birdlife.starterpack";
	public	const	int		COST_STARTER_PACK	= 240;

	/// <summary>
	/// This cost belongs to CONTINUE_TICKET, which is declared above.
	/// </summary>
	public	const	int		COST_CONTINUE_TICKET	= 240;
	
	/// <summary>
	/// These three identifiers have no cost constants, and they are the only entries in
	/// PackageList.
	/// </summary>
	public	const	string	COIN_PACK_1		= "com.obveza.ios.birdlife.coinpack1";
	public	const	string	COIN_PACK_2		= "com.obveza.ios.birdlife.coinpack2";
	public	const	string	COIN_PACK_3		= "com.obveza.ios.birdlife.coinpack3";

	
	//	inappPurchaseList
	public static string[]	PackageList		= {
		COIN_PACK_1,
		COIN_PACK_2,
		COIN_PACK_3
	};
}
