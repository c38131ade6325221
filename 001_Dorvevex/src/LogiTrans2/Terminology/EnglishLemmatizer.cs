/*
 * Reduces English words to a base form and then to one preferred spelling. The embedded lists are
 * parsed into dictionaries, sets and arrays by static initializers on first use of the class.
 * Lemmatize tries these steps in order: an exact-word keep list, an irregular plural table, suffix
 * rewrite rules, endings that block stripping, a trailing "(s)", and finally a trailing "s".
 * GetToken runs Lemmatize and then maps a listed variant spelling to its preferred form, while
 * LemmatizeTerm lemmatizes only the last word of a multi-word term. ProperFormExists and
 * VariantFormExists report, ignoring case, whether a word is a listed preferred or variant
 * spelling.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dorvevex.LogiTrans2.Terminology
{
    internal static class EnglishLemmatizer
    {
        /// <summary>
        /// Each line is "inflected&lt;TAB&gt;base", and AddTabbedList makes the left side the key.
        /// Left-hand words must stay unique, or Dictionary.Add throws while the static fields
        /// initialize and the class becomes unusable. Lookups are exact and case-sensitive.
        /// </summary>
        private const string lemmFormWordsRaw =
@"feet	foot
teeth	tooth
geese	goose
mice	mouse
lice	louse
pence	penny
buses	bus
gasses	gas
gases	gas
bonuses	bonus
viruses	virus
censuses	census
boluses	bolus
statuses	status
oboes	oboe
chigoes	chigoe
hoes	hoe
shoes	shoe
pekoes	pekoe
aloes	aloe
floes	floe
sloes	sloe
kyloes	kyloe
canoes	canoe
hoopoes	hoopoe
throes	throe
roes	roe
mistletoes	mistletoe
tiptoes	tiptoe
hammertoes	hammertoe
toes	toe
woes	woe
dies	die
caddies	caddie
goodies	goodie
cookies	cookie
rookies	rookie
goalies	goalie
underlies	underlie
overlies	overlie
girlies	girlie
lies	lie
genies	genie
hippies	hippie
camaraderies	camaraderie
menageries	menagerie
lingeries	lingerie
yuppies	yuppie
grannies	grannie
brownies	brownie
magpies	magpie
pies	pie
brasseries	brasserie
rotisseries	rotisserie
causeries	causerie
coteries	coterie
reveries	reverie
prairies	prairie
calories	calorie
curies	curie
ties	tie
neckties	necktie
mounties	mountie
unties	untie
booties	bootie
sorties	sortie
bow-ties	bow-tie
vies	vie
movies	movie
knives	knife
wives	wife
wolves	wolf
elves	elf
selves	self
calves	calf
halves	half
sheaves	sheaf
loaves	loaf
scarves	scarf
thieves	thief
wharves	wharf
oxen	ox
children	child
grandchildren	grandchild
stepchildren	stepchild
cyclamen	cyclamen
amen	amen
semen	semen
specimen	specimen
regimen	regimen
dolmen	dolmen
culmen	culmen
abdomen	abdomen
omen	omen
cognomen	cognomen
albumen	albumen
acumen	acumen
sundae	sundae
reggae	reggae
minutiae	minutiae
brae	brae
sae	sae
arborvitae	arborvitae
ashrae 	ashrae
apices	apex
indices	index
cortices	cortex
vertices	vertex
vortices	vortex
appendixes	appendix
appendices	appendix
cervices	cervix
executrices	executrix
helices	helix
matrices	matrix
testatrices	testatrix
alumni	alumnus
cacti	cactus
focuses	focus
foci	focus
fungi	fungus
incubi	incubus
radii	radius
termini	terminus
thesauri	thesaurus
triumviri	triumvir
addenda	addendum
consortia	consortium
strata	stratum
arboreta	arboretum
substrata	substratum
colloquia	colloquium
sanatoria	sanatorium
crematoria	crematorium
emporia	emporium
terraria	terrarium
pandemonia	pandemonium
millenia	millenium
compendia	compendium
referenda	referendum
memoranda	memorandum
symposia	symposium
fora	forum
corpora	corpus
phenomena	phenomenon
criteria	criterion
desiderata	desideratum
rostra	rostrum
fulcra	fulcrum
curricula	curriculum
analyses	analysis
bases	base
theses	thesis
axes	axis
oases	oasis
ellipses	ellipsis
hypotheses	hypothesis
parentheses	parenthesis
aches	ache
bellyaches	bellyache
blanches	blanche
caches	cache
headaches	headache
lenses	lens
wapitis	wapiti
zebus	zebu
apercus	apercu
adieus	adieu
priedieus	priedieu
milieus	milieu
lieus	lieu
fichus	fichu
haikus	haiku
flus	flu
poilus	poilu
ormolus	ormolu
zulus	zulu
emus	emu
menus	menu
parvenus	parvenu
gnus	gnu
ainus	ainu
coypus	coypu
ecrus	ecru
gurus	guru
bantus	bantu
impromptus	impromptu
tutus	tutu
bureaux	bureau
alkalies	alkali
formulae	formula
salespeople	salesperson
clothes	cloth
lives	life
shelves	shelf
leaves	leaf";

        /// <summary>
        /// One word per line; Lemmatize returns these words unchanged before applying any other
        /// rule. Repeated words are harmless because HashSet.Add ignores duplicates.
        /// </summary>
        private const string invariableWordsRaw =
@"perhaps
yes
as
news
bellows
besides
does
has
has
hers
his
is
its
minus
others
ours
ourselves
pious
plus
theirs
themselves
us
versus
vs
was
whereas
yours
yourselves
sometimes
consumables
durables
thomas
wenceslas
nicholas
stanislas
nicolas
james
giles
gilles
douglas
dennis
charles
his
her
this
its
hers
others
ours
ourselves
theirs
themselves
us
yours
yourselves
aloes
series
scabies
rabies
species
undies
caries
sundries
nineties
fifties
eighties
seventies
twenties
empties
thirties
forties
sixties
monies
species
fracas
chrismas
pre-chrismas
post-chrismas
pancreas
overseas
laughing-gas
marsh-gas
tear-gas
gas
bias
alias
alas
atlas
madras
honduras
canvas
veritas
axis";

        /// <summary>
        /// Suffix rewrite rules written as "suffix&lt;TAB&gt;replacement"; for example, "ies" to
        /// "y" turns "categories" into "category". Where two suffixes match the same word, as "men"
        /// and "women" do for "women", both give "woman".
        /// </summary>
        private const string lemmPostfixesRaw =
@"ies	y
oes	o
sses	ss
shes	sh
ches	ch
xes	x
zzes	zz
men	man
women	woman
ae	a";

        /// <summary>
        /// Space-separated endings that stop the final "s" from being stripped; for example,
        /// "glass" ends in "ss" and stays "glass". The list is split on single spaces, so a doubled
        /// space would add an empty ending that every word ends with.
        /// </summary>
        private const string invariablePostfixesRaw =
@"ables sis itis polis ous aus us bis -lens -series .sys ss";

        /// <summary>
        /// Space-separated word lists, loaded into _postHyphenWords and _preHyphenWords.
        /// </summary>
        private const string postHyphenWordsRaw =
@"about along around by down fold for into in like off of on out over ply round through to under upon up";

        private const string preHyphenWordsRaw =
@"about alt as below by bi co first in inter like maxi near no non on over post through one pre re post single two double three four five six seven eight nine ten ctrl self shift through tri";

        /// <summary>
        /// Pairs written as "preferred&lt;TAB&gt;variant"; LoadPrefFormDic keys by the variant, so
        /// each right-hand side must be unique. A right-hand side such as "gage; guage" is kept
        /// whole as one key, so neither spelling alone matches.
        /// </summary>
        private const string engPrefFormsRaw =
@"chafing	chaffing
advisor	adviser
prioritize	prioritise
categorize	categorise
auxiliary	auxilliary
compliance	compliancy
resilience	resiliency
organization	organisation
revisor	reviser
organizational	organisational
abridgment	abridgement
acknowledgment	acknowledgement
adapter	adaptor
advisability	adviseability
aging	ageing
airplane	aeroplane
alleged	alledged
aluminum	aluminium
ampere	amp
amphitheater	amphitheatre
analyze	analyse
analyzed	analysed
anesthesia	anaesthesia
anesthetic	anaesthetic
appall	appal
arbor	arbour
archeological	archaeological
archeologist	archaeologist
archeology	archaeology
ardor	ardour
armor	armour
armored	armoured
armorless	armourless
arrester	arrestor
artifact	artefact
axe	ax
backward	backwards
behavior	behaviour
behavioral	behavioural
biased	biassed
breathalyze	breathalyse
canister	cannister
casualty	casuality
catalog	catalogue
catalyze	catalyse
catalyzed	catalysed
cauldron	caldron
center	centre
centered	centred
centerline	centreline
centiliter	centilitre
centimeter	centimetre
clamor	clamour
color	colour
colored	coloured
colorful	colourful
colorless	colourless
compactor	compacter
compatibility	compatability
compatible	compatable
compel	compell
connection	connexion
continuous	continous
conveyor	conveyer
councilor	councillor
counselor	counsellor
defense	defence
dependent	dependant
developed	developped
dialer	dialler
dialed	dialled
dialing	dialling
dialog	dialogue
diarrhea	diarrhoea
discolor	discolour
discoloration	discolouration
discolored	discoloured
dishonor	dishonour
dishonored	dishonoured
disk	disc
dispatch	despatch
dispatched	despatched
dispel	dispell
distill	distil
donor	donour
donut	doughnut
downward	downwards
drivability	driveability
eligibility	elegibility
eligible	elegible
encyclopedia	encyclopaedia
endeavor	endeavour
enroll	enrol
enrollment	enrolment
enthusiastic	enthousiastic
equaled	equalled
estrogen	oestrogen
etiology	aetiology
expel	expell
favor	favour
favorable	favourable
favorably	favourably
favored	favoured
favorite	favourite
fetus	foetus
fiber	fibre
flavor	flavour
fluorescent	flourescent
focused	focussed
fulfill	fulfil
fulfillment	fulfilment
gauge	gage; guage
graveled	gravelled
gray	grey
grayish	greyish
harbor	harbour
hemoglobulin	haemoglobulin
hemophilia	haemophilia
hemophiliac	haemophiliac
hemophilic	haemophilic
hemorrhage	haemorrhage
hemorrhoid	haemorrhoid
homogeneous	homogenous
honor	honour
honorable	honourable
honorably	honourably
honored	honoured
humor	humour
icon	ikon
ignitable	ignitible
impel	impell
imperiled	imperilled
independent	independant
inflection	inflexion
inquire	enquire
inquired	enquired
inquiry	enquiry
installment	instalment
instill	instil
intravenous	intraveinous
inward	inwards
jail	gaol
jeweler	jeweller
jewelry	jewellery
judgment	judgement
kiloampere	kiloamp
kiloliter	kilolitre
kilometer	kilometre
labeled	labelled
labor	labour
laboring	labouring
leveled	levelled
leveling	levelling
libelous	libellous
license	licence
licensed	licenced
licensing	licencing
liter	litre
livable	liveable
loveable	lovable
luster	lustre
maneuver	manoeuver; manoeuvre
marvelous	marvellous
matte	matt
meager	meagre
megabyte	mbyte
micrometer	micrometre
milliampere	milliamp
milliliter	millilitre
millimeter	millimetre
misbehavior	misbehaviour
mold	mould
molded	moulded
molding	moulding
montreal	montréal
moustache	mustache
moveable	movable
muslim	moslem; muslem
nanoampere	nanoamp
neighbor	neighbour
neighborhood	neighbourhood
nonmetal	nonmetallic
occurrence	occurence
odor	odour
odorless	odourless
oenology	enology
offense	offence
ohmmeter	ohmeter
omelet	omelette
onward	onwards
oriented	orientated
overridden	overriden
pajamas	pyjamas
paleontological	palaeontological
paleontologist	palaeontologist
paleontology	palaeontology
paralleled	parallelled
paralyze	paralyse
paralyzed	paralysed
payer	payor
pedaled	pedalled
peddler	pedlar
percent	per cent
plough	plow
ploughed	plowed
practice	practise
preceded	preceeded
preceding	preceeding
preventive	preventative
program	programme
prophesy	prophecy
reconnaissance	reconnoissance; recce
redistill	redistil
referred	refered
reflection	reflexion
removable	removeable
remuneration	renumeration
representative	rep
rigor	rigour
rumor	rumour
satellite	satelite
savor	savour
scalability	scaleability
scalable	scaleable
seize	sieze
seized	siezed
separately	seperately
signaled	signalled
signaling	signalling
similar	similiar
similarly	similarily
sizeable	sizable
skeptic	sceptic
skeptical	sceptical
skepticism	scepticism
skillful	skilful
smolder	smoulder
smoldered	smouldered
somber	sombre
specially	especially
specialty	speciality
specter	spectre
splendor	splendour
sulfate	sulphate
sulfide	sulphide
sulfonated	sulphonated
sulfur	sulphur
sulfuric	sulphuric
sulphurous	sulfurous
synchronize	synchronise
synchronized	synchronised
siphon	syphon
theater	theatre
through	thru
toward	towards
tranquility	tranquillity
tranquilize	tranquillize
tranquilized	tranquillized
tranquilizer	tranquillizer
transferred	transfered
traveled	travelled
traveler	traveller
traveling	travelling
unparalleled	unparallelled
unsaleable	unsalable
useable	usable
vapor	vapour
vigor	vigour
woolen	woollen
worshiper	worshipper";

		/// <summary>
		/// Example: "colours" has no listed entry or suffix rule, so it loses its final "s" to give
		/// "colour", which the variant table maps to "color". The word is not lower-cased here, so
		/// capitalized input misses every list, and a null word throws from the dictionary lookup.
		/// </summary>
		public static string GetToken(string word)
		{
			var lemm = Lemmatize(word);
			if (_prefFormDic.ContainsKey(lemm))
				return _prefFormDic[lemm];
			else
				return lemm;
		}

		/// <summary>
		/// The steps run in a fixed order and the first one that applies returns. Suffix rules come
		/// before blocking endings, so "glasses", which matches both "sses" and "ss", is rewritten
		/// to "glass" rather than kept. An empty string passes every check and comes back empty.
		/// </summary>
		private static string Lemmatize(string word)
		{
			if (_invariables.Contains(word))
				return word;
			if (_lemmFormDic.ContainsKey(word))
				return _lemmFormDic[word];
			// The first key in the dictionary's enumeration that the word ends with is applied.
			foreach (var key in _postfixLemmDic.Keys)
			{
				if (word.EndsWith(key))
					return word.Substring(0, word.Length - key.Length) + _postfixLemmDic[key];
			}
			if (IsInvariableEnding(word))
				return word;
			// Requiring a length above 3 leaves at least one character, so "item(s)" becomes
			// "item" while a bare "(s)" stays as it is.
			if (word.Length > 3 && word.EndsWith("(s)"))
				return word.Substring(0, word.Length - 3);
			// Requiring a length above 1 keeps a lone "s" unchanged; "cars" becomes "car".
			if (word.Length > 1 && word[word.Length - 1] == 's')
				return word.Substring(0, word.Length - 1);
			return word;
		}

		
		/// <summary>
		/// Only the last word is lemmatized, and the preferred-spelling map is not applied. Earlier
		/// words are copied verbatim and joined with single spaces. Example: ["hard", "disks"]
		/// gives "hard disk", and an empty list gives "".
		/// </summary>
		public static string LemmatizeTerm(IList<string> words)
		{
			var lemm = "";
			if (words.Count == 1)
				lemm = Lemmatize(words[0]);
			if (words.Count > 1)
			{
				lemm = words[0];
				for (int i = 1; i < words.Count - 1; i++)
					lemm += " " + words[i];
				lemm += " " + Lemmatize(words[words.Count-1]);
			}
			return lemm;
		}

		private static Dictionary<string, string> LoadLemmFormDic()
		{
			var dic = new Dictionary<string, string>();
			dic.AddTabbedList(lemmFormWordsRaw);
			return dic;
		}

		private static HashSet<string> LoadInvariables()
		{
			var set = new HashSet<string>();
			set.AddList(invariableWordsRaw);
			return set;
		}

		private static Dictionary<string, string> LoadPostfixLemmDic()
		{
			var dic = new Dictionary<string, string>();
			dic.AddTabbedList(lemmPostfixesRaw);
			return dic;
		}

		/// <summary>
		/// Matches any Unicode punctuation character directly before a final "s", as in "CPU's", so
		/// possessives keep their "s".
		/// </summary>
		static Regex _puncEssRx = new Regex(@"\p{P}s$");

		private static bool IsInvariableEnding(string word)
		{
			if (_puncEssRx.IsMatch(word)) // does word ends with punc + ess
				return true;
			foreach (var item in _invariablePostfixes)
			{
				if (word.EndsWith(item))
					return true;
			}
			return false;
		}

		private static string[] LoadInvariablePostfixes()
		{
			return invariablePostfixesRaw.Split(' ');
		}

		private static string[] LoadPostHyphenWords()
		{
			return postHyphenWordsRaw.Split(' ');
		}

		private static string[] LoadPreHyphenWords()
		{
			return preHyphenWordsRaw.Split(' ');
		}

		/// <summary>
		/// Lower-cases the word with the invariant culture before checking, unlike GetToken. It
		/// reads _properFormSet, which is filled only as a side effect of LoadPrefFormDic.
		/// </summary>
		public static bool ProperFormExists(string word)
		{
			return _properFormSet.Contains(word.ToLowerInvariant());
		}

		/// <summary>
		/// True when the lower-cased word is a listed variant spelling, that is, one that GetToken
		/// would replace.
		/// </summary>
		public static bool VariantFormExists(string word)
		{
			return _prefFormDic.ContainsKey(word.ToLowerInvariant());
		}

		static Dictionary<string, string> _lemmFormDic = LoadLemmFormDic();
		static HashSet<string> _invariables = LoadInvariables();
		static Dictionary<string, string> _postfixLemmDic = LoadPostfixLemmDic();
		static string[] _invariablePostfixes = LoadInvariablePostfixes();
		static string[] _postHyphenWords = LoadPostHyphenWords();
		static string[] _preHyphenWords = LoadPreHyphenWords();
		/// <summary>
		/// Must stay declared before _prefFormDic. Static initializers run in textual order, and
		/// LoadPrefFormDic adds to this set, which would still be null if it were declared later.
		/// </summary>
		static HashSet<string> _properFormSet = new HashSet<string>();
		static Dictionary<string, string> _prefFormDic = LoadPrefFormDic();

		/// <summary>
		/// Builds the variant-to-preferred map and, while doing so, records every preferred form in
		/// _properFormSet.
		/// </summary>
		private static Dictionary<string, string> LoadPrefFormDic()
		{
			var dic = new Dictionary<string, string>();
			dic.AddTabbedListSecondValueAsKey(engPrefFormsRaw);
			foreach(var properForm in dic.Values)
			{
				_properFormSet.Add(properForm);
			}
			return dic;
		}

		/// <summary>
		/// Lines with no tab are skipped; everything after the first tab, including any further
		/// tabs, becomes the value. Dictionary.Add throws on a repeated key.
		/// </summary>
		private static void AddTabbedList(this Dictionary<string, string> dic, string tabbedText)
		{
			var reader = new StringReader(tabbedText);
			while (reader.Peek() != -1)
			{
				var line = reader.ReadLine();
				var tabPos = line.IndexOf('\t');
				if (tabPos != -1)
					dic.Add(line.Substring(0, tabPos), line.Substring(tabPos + 1));
			}
		}

		/// <summary>
		/// Parses like AddTabbedList with the columns swapped: the text after the first tab becomes
		/// the key and the text before it becomes the value.
		/// </summary>
		private static void AddTabbedListSecondValueAsKey(this Dictionary<string, string> dic, string tabbedText)
		{
			var reader = new StringReader(tabbedText);
			while (reader.Peek() != -1)
			{
				var line = reader.ReadLine();
				var tabPos = line.IndexOf('\t');
				if (tabPos != -1)
					dic.Add(line.Substring(tabPos + 1), line.Substring(0, tabPos));
			}
		}

		/// <summary>
		/// Each line, including an empty one, is added as written, with no trimming.
		/// </summary>
		private static void AddList(this HashSet<string> set, string list)
		{
			var reader = new StringReader(list);
			while (reader.Peek() != -1)
			{
				var line = reader.ReadLine();
				set.Add(line);
			}
		}
	}
}
