/*
 * Turns a French term, a phrase of space-separated words, into its plural form. PluralizeTerm
 * first handles a trailing elidable word, then leaves the term alone if any word is in a blocking
 * list, and otherwise pluralizes each of its first three words through PluralizeWord until it
 * reaches a stop word, an apostrophe, a comma, a period or a one-letter word. PluralizeWord tries
 * a fixed keep-as-is set, then the exception table, then the suffix rules, then the invariable
 * endings, and finally appends "s". The static tables are built once and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dorvevex.Inflection
{
	internal class FrenchPluralizer
	{
		#region STATIC RULES

		/// <summary>
		/// Tab-separated singular and plural pairs, one per line; many entries map a word to itself
		/// so that adverbs, pronouns and similar words come back unchanged instead of gaining an
		/// "s".
		/// </summary>
		private const string _exceptionsRaw = @"acétal	acétals
ammonal	ammonals
aval	avals
bal	bals
barbital	barbitals
cal	cals
captal	captals
carnaval	carnavals
cérémonial	cérémonials
chacal	chacals
chloral	chlorals
chrysocal	chrysocals
copal	copals
dial	dials
dispersal	dispersals
éthanal	éthanals
festival	festivals
foiral	foirals
furfural	furfurals
futal	futals
gal	gals
galgal	galgals
gardénal	gardénals
antitau	antitaus
aval	avals
bail	baux
bal	bals
beau	beaux
bel	beaux
berimbau	berimbaus
beu	beus
bijou	bijoux
bisteu	bisteus
bleu	bleus
burgau	burgaus
caillou	cailloux
cal	cals
cantal	cantals
caracal	caracals
carnaval	carnavals
chacal	chacals
chou	choux
corail	coraux
corral	corrals
crau	craus
cérémonial	cérémonials
deal	deals
donau	donaus
emmental	emmentals
emmenthal	emmenthals
enfeu	enfeus
enfeu	enfeus
festival	festivals
final	finals
gau	gaus
gau	gaus
gavial	gavials
gayal	gayals
gemmail	gemmaux
genou	genoux
goal	goals
graal	graals
joual	jouals
kraal	kraals
kursaal	kursaals
matorral	matorrals
mescal	mescals
mezcal	mezcals
méthanal	méthanals
minerval	minervals
mistral	mistrals
nopal	nopals
pal	pals
pascal	pascals
grau	graus
hectopascal	hectopascals
kilopascal	kilopascals
penthotal	penthotals
phénobarbital	phénobarbitals
pipéronal	pipéronals
raval	ravals
récital	récitals
régal	régals
rétinal	rétinals
rital	ritals
roberval	robervals
roseval	rosevals
salicional	salicionals
sal	sals
sandal	sandals
santal	santals
saroual	sarouals
sial	sials
sisal	sisals
sonal	sonals
tagal	tagals
tefal	tefals
tergal	tergals
thiopental	thiopentals
tical	ticals
tincal	tincals
véronal	véronals
zicral	zicrals
hessiau	hessiaus
hibou	hiboux
jautereau	jautereaus
jotterau	jotteraus
joujou	joujoux
karbau	karbaus
kérabau	kérabaus
landau	landaus
monsieur	messieurs
narval	narvals
naval	navals
neuneu	neuneus
nouveau	nouveaux
oeil	yeux
pal	pals
pneu	pneus
pou	poux
quetzal	quetzals
rebeu	rebeus
restau	restaus
ripou	ripoux
rorqual	rorquals
récital	récitals
régal	régals
sarrau	sarraus
saun	sauns
senau	senaus
serial	serials
serval	servals
soupiral	soupiraux
spiritual	spirituals
tamarau	tamaraus
tau	taus
travail	travaux
trial	trials
uchau	uchaus
unau	unaus
vantail	vantaux
vieil	vieux
vitrail	vitraux
wau	waus
émail	émaux
émeu	émeus
nonobstant	nonobstant
facilitant	facilitant
servant	servant
acceptant	acceptant
étant	étant
offrant	offrant
permettant	permettant
pouvant	pouvant
donnant	donnant
concernant	concernant
touchant	touchant
moyennant	moyennant
visant	visant
causant	causant
mon	mon
votre	votre
notre	notre
and	and
selon	selon
on	on
ou	ou
et	et
sont	sont
te	te
se	se
tu	tu
je	je
non	non
peu	peu
audio	audio
vidéo	vidéo
pourquoi	pourquoi
comment	comment
s'en	s'en
hautement	hautement
loin	loin
partout	partout
vraiment	vraiment
où	où
pleinement	pleinement
purement	purement
normalement	normalement
anormalement	anormalement
pleinement	pleinement
purement	purement
individuellement	individuellement
autrement	autrement
complètement	complètement
potentiellement	potentiellement
dû	dus
or	or
avant	avant
arrière	arrière
encore	encore
lui	lui
malgré	malgré
autrui	autrui
actuellement	actuellement
advenant	advenant
pourvu	pourvu
mettre	mettre
donc	donc
a	a
ont	ont
conformément	conformément
tant	tant
aussi	aussi
prendre	prendre
faire	faire
si	si
ni	ni
tôt	tôt
tard	tard
ainsi	ainsi
récemment	récemment
gestion	gestion
graduellement	graduellement
abondamment	abondamment
absolument	absolument
académiquement	académiquement
directement	directement
indirectement	indirectement
accidentellement	accidentellement
faiblement	faiblement
fortement	fortement
vocalement	vocalement
volontairement	volontairement
judicieusement	judicieusement
tellement	tellement
activement	activement
passivement	passivement
spécialement	spécialement
administrativement	administrativement
admirablement	admirablement
affirmativement	affirmativement
agréablement	agréablement
aimablement	aimablement
alphabétiquement	alphabétiquement
collectivement	collectivement
séparément	séparément
mensuellement	mensuellement
annuellement	annuellement
amplement	amplement
expressément	expressément
apparemment	apparemment
antérieurement	antérieurement
arbitrairement	arbitrairement
momentanément	momentanément
brièvement	brièvement
souvent	souvent
rarement	rarement
artificiellement	artificiellement
automatiquement	automatiquement
électriquement	électriquement
mécaniquement	mécaniquement
avantageusement	avantageusement
attentivement	attentivement
solidement	solidement
bizarrement	bizarrement
biologiquement	biologiquement
axialement	axialement
certainement	certainement
brutalement	brutalement
brièvement	brièvement
chimiquement	chimiquement
froidement	froidement
chaudement	chaudement
commercialement	commercialement
clairement	clairement
chronologiquement	chronologiquement
concrètement	concrètement
totalement	totalement
communément	communément
confidentiellement	confidentiellement
conditionnellement	conditionnellement
concurremment	concurremment
considérablement	considérablement
conjointement	conjointement
confortablement	confortablement
constamment	constamment
inclusivement	inclusivement
exclusivement	exclusivement
positivement	positivement
politiquement	politiquement
convenablement	convenablement
principalement	principalement
pratiquement	pratiquement
effectivement	effectivement
profondément	profondément
affirmativement	affirmativement
isolément	isolément
entièrement	entièrement
densément	densément
dangereusement	dangereusement
facilement	facilement
difficilement	difficilement
diamétralement	diamétralement
fermement	fermement
favorablement	favorablement
différemment	différemment
financièrement	financièrement
finalement	finalement
fidèlement	fidèlement
foncièrement	foncièrement
premièrement	premièrement
radialement	radialement
officiellement	officiellement
forcément	forcément
fondamentalement	fondamentalement";

		/// <summary>
		/// Words ending in s, x or z keep the same form in the plural, e.g. "prix" stays "prix".
		/// </summary>
		private static Regex _invariableEndings = new Regex("(s|x|z)$");

		/// <summary>
		/// Tried in order and the first match wins: "cheval" becomes "chevaux" and "feu" becomes
		/// "feux" (the captured vowel is kept through $1).
		/// </summary>
		private static Tuple<Regex, string>[] _suffixRules = new Tuple<Regex, string>[] {
			Tuple.Create<Regex, string>(new Regex("al$"), "aux"),
			Tuple.Create<Regex, string>(new Regex("(a|e|œ)u$"), "$1ux"),
		};

		/// <summary>
		/// Lookups use the lower-cased word, so the table is queried with lower-case keys.
		/// </summary>
		private static Dictionary<string, string> _exceptions = Pluralizer.GetDicFromTabbedList(_exceptionsRaw);

		/// <summary>
		/// If any word of the term is in this list, PluralizeTerm returns the whole term unchanged.
		/// </summary>
		private static List<string> _inTermExceptions = new List<string>()
						{ "mon", "ton", "notre", "votre", "leur", "malgré",
							  "je", "te", "il", "elle", "nous", "vous", "ils", "elles",
							  "qui", "que", "dont", "parce", "puisque", "advenant", "considérant", "ceci", "cela", "mieux",
							  "quant", "on", "se", "ne", "ont", "sont", "eu", "été", "donc", "toujours", "jamais",
							  "afin", "si", "ainsi", "était", "avait", "étaient", "avaient", "voici", "voilà" };

		/// <summary>
		/// A term ending in one of these loses that word's last letter, e.g. "pente latérale de"
		/// becomes "pente latérale d".
		/// </summary>
		private static List<string> _elisions = new List<string>() { "que", "de", "le" };

		/// <summary>
		/// Pluralization stops at the first of these, so "chemin de fer" becomes "chemins de fer".
		/// </summary>
		private static List<string> _stopWords = new List<string>()
						{ "de", "du", "des", "à", "au", "aux", "sur", "sous", "en", "par", "pour",
							"dans", "avec", "sans", "que", "avant", "après", "autour", "ayant", "la", "comme",
							"tout", "un", "une", "peut", "sa", "hors", "entre", "chez", "contre", "durant",
							"aucun", "aucune", "faisant" };
		#endregion

		#region Utility Methods

		private static string PluralizeWord(string word, bool termIsAllCaps)
		{
			// The word is compared as given, not lower-cased, so only the lower-case spellings in
			// this set match; "Canada" still goes through the rules below.
			if (new HashSet<string>(){ "est", "nord", "sud", "ouest", "quatre", "cinq", "sept", "huit", "janvier",
			"février", "mars", "avril", "mai", "juin", "juillet", "août", "septembre", "octobre", "novembre", "décembre",
			"web", "internet", "canada", "quebec", "ontario", "montreal", "montréal", "microsoft", "manitoba", "bétail"}
			.Contains(word)) {
				return word;
			}
			if (!word.Any(x => char.IsLetter(x))) {
				// This is for LaTeX:
				return word;
			}
			// A fully upper-case word inside a mixed-case term, such as an acronym, is kept as is;
			// when the whole term is upper case, such words are pluralized like any other.
			if (word == word.ToUpper() && !termIsAllCaps) {
				// This is a word that has been capitalized as a result of a section title or something of that sort
				// do not pluralize
				return word;
			}
			var lower = word.ToLower();
			// Exceptions are checked before the suffix rules so that "bal" gives "bals" rather
			// than "baux".
			if (_exceptions.ContainsKey(lower))
			{
				return Pluralizer.MatchCase(word, _exceptions[lower]);
			}
			foreach (var pair in _suffixRules)
			{
				if (pair.Item1.IsMatch(lower))
				{
					// The replacement is made on the lower-cased form, then MatchCase is passed
					// the original word so the result can follow its casing.
					return Pluralizer.MatchCase(word, Regex.Replace(lower, pair.Item1 + "$", pair.Item2));
				}
			}
			// Reached only when no suffix rule matched; a word ending in s, x or z is returned
			// unchanged.
			if (_invariableEndings.IsMatch(lower))
			{
				return word;
			}
			return word + "s";
		}

		public static string PluralizeTerm(string term)
		{
			// Repeated spaces are dropped by the split, so every result built with Join below has
			// single spaces, while the early returns give back the original term.
			var words = term.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
			// An empty or all-space term has no words and is returned as given.
			if (words.Length == 0) {
				return term;
			}

			// This returns straight away, so the other words of such a term are never pluralized.
			if (_elisions.Contains(words[words.Length - 1].ToLower())) {
				// If the last word is "de" or the like, then it's part of an element such as a GPS: the term may be
				// "pente latérale de": in such a situation, the last letter of that word is removed
				words[words.Length - 1] = words[words.Length - 1].Substring(0, words[words.Length - 1].Length - 1);
				return string.Join(" ", words);
			}

			// Any blocking word anywhere in the term, not just in the first three words, leaves
			// the whole term unchanged.
			foreach (var w in words) {
				if (_inTermExceptions.Contains(w.ToLower())) {
					// term contains a pronoun or the like, do not pluralize
					return term;
				}
			}

			// Only the first three words can change; "sac à dos" stops at the stop word "à" and
			// gives "sacs à dos".
			for (int i = 0; i < words.Length && i < 3; i++) {
				// We pluralize the first 3 words that are "valid": a word that contains an apostrophe, or is a "stop" word, is not valid
				var word = words[i];
				// The three apostrophe forms checked are the straight one and the two curly ones.
				if (_stopWords.Contains(word.ToLower()) || word.Contains("'") || word.Contains("‘") || word.Contains("’")) {
					break;
				}
				if (word.EndsWith(",")) {
					// If a word is followed by a comma, this is the last word we pluralize
					words[i] = PluralizeWord(word.Substring(0, word.Length - 1), term == term.ToUpper()) + ",";
					break;
				}
				if (word.EndsWith(".") || word.Length == 1) {
					// Words ending with a period (abbreviations) and single letters
					// are not pluralized, nor is anything after them
					break;
				}
				// The all-caps flag is computed on the whole term, so "GPS portable" keeps "GPS"
				// and gives "GPS portables".
				words[i] = PluralizeWord(word, term == term.ToUpper());
			}
			
			return string.Join(" ", words);
		}
		#endregion
	}
}
