using System.Collections.Generic;

namespace Dorvevex.Globalization
{
	internal static partial class TransliterationMap
	{
		/// <summary>
		/// Adds the Ethiopic block U+1200 to U+137F, spelled as in the Ethiopic Extended blocks:
		/// lower-case syllables with the long vowels aa and ee written a and e. Unassigned code
		/// points and combining marks ("-") become a space; punctuation and numbers get their Latin
		/// forms.
		/// </summary>
		private static void GetEthiopicMap(Dictionary<char, char[]> map)
		{
			var forms = (
				"ha hu hi ha he he ho hoa la lu li la le le lo lwa hha hhu hhi hha hhe hhe hho hhwa ma mu mi ma " +
				"me me mo mwa sza szu szi sza sze sze szo szwa ra ru ri ra re re ro rwa sa su si sa se se so swa " +
				"sha shu shi sha she she sho shwa qa qu qi qa qe qe qo qoa qwa - qwi qwa qwe qwe - - qha qhu qhi " +
				"qha qhe qhe qho - qhwa - qhwi qhwa qhwe qhwe - - ba bu bi ba be be bo bwa va vu vi va ve ve vo " +
				"vwa ta tu ti ta te te to twa ca cu ci ca ce ce co cwa xa xu xi xa xe xe xo xoa xwa - xwi xwa xwe " +
				"xwe - - na nu ni na ne ne no nwa nya nyu nyi nya nye nye nyo nywa a u i a e e o wa ka ku ki ka " +
				"ke ke ko koa kwa - kwi kwa kwe kwe - - kxa kxu kxi kxa kxe kxe kxo - kxwa - kxwi kxwa kxwe kxwe " +
				"- - wa wu wi wa we we wo woa a u i a e e o - za zu zi za ze ze zo zwa zha zhu zhi zha zhe zhe " +
				"zho zhwa ya yu yi ya ye ye yo yoa da du di da de de do dwa dda ddu ddi dda dde dde ddo ddwa ja " +
				"ju ji ja je je jo jwa ga gu gi ga ge ge go goa gwa - gwi gwa gwe gwe - - gga ggu ggi gga gge gge " +
				"ggo ggwa tha thu thi tha the the tho thwa cha chu chi cha che che cho chwa pha phu phi pha phe " +
				"phe pho phwa tsa tsu tsi tsa tse tse tso tswa tza tzu tzi tza tze tze tzo tzoa fa fu fi fa fe fe " +
				"fo fwa pa pu pi pa pe pe po pwa rya mya fya - - - - - - - . , ; : : ? - 1 2 3 4 5 6 7 8 9 10 20 " +
				"30 40 50 60 70 80 90 100 10000 - - -").Split(' ');
			for (int i = 0; i < forms.Length; i++)
				map.Add((char)(0x1200 + i), forms[i] == "-" ? new char[] { ' ' } : forms[i].ToCharArray());
		}
	}
}
