/*
 * Holds shared game data as static members: UI colours, counts and tuning numbers, per-building
 * names and descriptions, layout sizes, a list of upgrade thresholds that is extended at run time,
 * and integer index sets for upgrades and artifacts. Callers reach everything through the class
 * name without creating an instance. upgradePointList is the one member here whose contents change
 * after startup, through addToList. Text lookups go through GetString, which hands the key to the
 * I2 localization runtime.
 */
using I2.Loc;
using UnityEngine;
using System.Collections.Generic;

namespace Constants
{
    public class C
    {
        /// <summary>
        /// Unity Color takes floats from 0 to 1, so each 0–255 channel is divided by 255. For
        /// example, 69/255 is about 0.27 for red here. Leaving out the fourth argument sets alpha
        /// to 1, which is fully opaque.
        /// </summary>
        public static readonly Color myBlue = new Color(69f / 255f, 159f / 255f, 184f / 255f);
        public static readonly Color myOrange = new Color(234f / 255f, 117f / 255f, 37f / 255f);
        public static readonly Color myLightPetrol = new Color(49f / 255f, 87f / 255f, 111f / 255f);
        public static readonly Color myGreen = new Color(84f / 255f, 159f / 255f, 51f / 255f);
        public static readonly Color myPurple = new Color(125f / 255f, 96f / 255f, 208f / 255f);
        public static readonly Color myAqua = new Color(53f / 255f, 122f / 255f, 136f / 255f);
        public static readonly Color myGold = new Color(255f / 255f, 215f / 255f, 0f / 255f);
        /// <summary>
        /// White at alpha .5, so anything tinted with it shows at half opacity.
        /// </summary>
        public static readonly Color myDisabledButton = new Color(255f / 255f, 255f / 255f, 255f / 255f, .5f);
        public static readonly Color myPetrol = new Color(13f / 255f, 27f / 255f, 36f / 255f);
        public static readonly Color myBrightPetrol = new Color(40f / 255f, 82f / 255f, 100f / 255f);

        /// <summary>
        /// Counts of buildings, artifacts and upgrade kinds. BUILDINGS fixes the length of names
        /// below, so the two must change together or the build fails. ARTIFACTS equals the 21
        /// indices in A, and UPGRADES equals the 9 in U.
        /// </summary>
        public const int BUILDINGS = 31;
        public const int ARTIFACTS = 21;
        public const int UPGRADES = 9;

        /// <summary>
        /// As const, these values are copied into every referencing assembly at compile time, so
        /// editing one needs those users rebuilt.
        /// </summary>
        public const double TAPCOSTINFAC = 1.08;
        public const double TAPCOSTLININCFAC = .3;
        public const double TAPPRODINCFAC = 1.0625;
        public const double AUTOPRODUPGRADE = 2;

        public const double IDLEEFFECTIVITY = .5;
        public const double NEWARTIFACTCOSTINC = 8.375;

        public const string GoogleURL = "market://details?id=com.branevan.idleuniverse";
        public const string AppleURL = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_APP_STORE_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";

        /// <summary>
        /// Indexed by building number from 0 to 30. An array initializer with an explicit length
        /// must list exactly that many strings, which is why BUILDINGS is used here.
        /// </summary>
        public static readonly string[] names = new string[BUILDINGS]{
            "Quantum Foam", "Photon", "Neutrino", "Electron", "Quark",
            "Proton", "Atom",  "Molecule", "Grain Of Sand", "Dust",
            "Rock", "Asteroid", "Moon", "Planet", "Dwarf Star",
            "Gas Giant", "Star", "Neutron Star", "Blue Giant", "Nebula",
            "Red Supergiant", "Black Hole", "Quasar", "Star Cloud", "Galaxy",
            "Galactic Group", "Supercluster", "Parallel Universe", "Multiverse", "Multiverse Bubble",
            "Deal With It"
        };

        /// <summary>
        /// Has one entry per building in the same order as names, so index i describes names[i].
        /// Its length is taken from the list and is not checked against BUILDINGS, so adding a
        /// building means extending both arrays.
        /// </summary>
        public static readonly string[] descriptions = new string[]{
            "Quantum Foam is part of the quantum field theory in which vacuum is not empty, but filled with virtual particles.",
            "Photons are the carriers of light. Their mass is only theoretical, because for a some parts of modern physics they have to have mass, while for other parts they cannot have mass.",
            "Neutrinos are electrically neutral particle. In the standard model there are three types of neutrinos, being the electrons, myons and taus.",
            "Electrons are the particles that circulate an atom nucleus. Experiments have, however, shown that they must also be a wave.",
            "Quarks are the parts of which hadrons like protons and neutrons are made. They are fermions, because they have a spin of 1/2.",
            "Protons are, together with neutrons, the particles of which atom nuclei are made.",
            "Atoms combine protons, neutrons and electrons to known materials like hydrogen, carbon etc.",
            "Molecules are groups of atoms which are electrically neutral and held together by chemical bonds.",
            "Sand is a composition of chemical compunds. It's major component is silicon dioxide.",
            "Dust is a just a bunch of sand. It however can clump together and grow stony.",
            "Rocks are larger crystalline bodies and solid aggregates of one or more minerals or mineraloids.",
            "Asteroids are minor planets. The larger ones have also been called planetoids. They are usually orbiting a star and are part of larger asteroid fields.",
            "Moons formed from colliding asteroids and orbit relatively close to a planet instead of relatively far to a star.",
            "Planets orbit a star or a stellar remnant and are massive enough to be rounded by their own gravity. They are, however not massive enough to cause thermonuclear fusion.",
            "Dwarf stars have a very low luminosity and depending on how the star from which they originate died, they can be far tinier, but also far bigger than big gas planets.",
            "Gas Giants are the biggest kinds of planets. They have a rock core, but they are mostly made out of hydrogen and helium. It is a mystery, how gas giants can be so heavy, but don't drag all their gas to the core enough to make them shrink.",
            "Stars form from gravitational instabilities within molecular clouds. Most of their lifetime, stars shine due to thermonuclear fusion of hydrogen into helium.",
            "Neutron Stars are collapsed cores of massive stars. They are the most dense objects known. Although they often have the multiple dozen lightmasses, their radius is usually just around 15km.",
            "Blue Giants are very hot stars which have a high luminosity class. Some stars become blue when they exhausted their hydrogen core, so they are near the end of their lifecycle.",
            "Nebulae are interstellar clouds of dust, hydrogen, helium and other ionized gases. They have an enormous diameter of usually around 10^15 meters.",
            "Red Supergiants, although way tinier than nebulae, weigh a lot more and are the largest interstellar objects, which are mostly understood. The biggest supergiants are also called hypergiants.",
            "Black holes are where things get strange. These holes are a region of spacetime on which the gravitational forces are so strong, that nothing can escape from it. General relativity predicts that just very high, very compact mass can deform spacetime so much, that this phenomena can happen.",
            "Quasars are supermassive black holes around which there are one or two electromagnetic rays, that shoot out excess energy which comes from dragging too much massive interstellar objects to the accretion disk of the black hole.",
            "Star clouds are regions in which the number of stars is very dense. The stars also have their planets, being surrounded by asteroids etc. Such star clouds can be multiple thousand lightyears in diameter.",
            "Galaxies are gravitationally bound systems, which means that solar systems usually can't switch from one galaxy to another. Galaxies usually include billions to trillions of solar systems and mostly have a black hole as their core.",
            "Galactic Groups, a.k.a. Local Groups are regions from which nothing can escape unless it theoretically travels faster than the speed of light. While something travels through space, space is expanding all around it all the time, so there is a hard limit where this expansion is as fast as the speed of light.",
            "Galactic Superclusters are giant cluster of galaxies. Giant superclusters are so big that they contain multiple local groups. In these cases objects within the same supercluster can technically never contact each other, other than by the force of gravitation.",
            "Parallel Universes are the sum of everything they contain, including empty space, forces and physical constants. Parallel universes can be identical except for a single thing, like e.g. the gravitation and yet it would change everything.",
            "Multiverses contain multiple parallel universes. Sometimes they also connect spacetime between those universes, so that theoretically travelling between them would be possible. It is, however unclear, how these connections are created and if they are a superdimensional version of wormholes.",
            "Multiverse Bubbles are containers for multiverses. They are expected to have a spherical shape and at the border, spacetime is deformed so much that nothing could even theoretically ever leave it.",
            "Multiverse bubbles are the foam bubbles of which quantum foam is made. Just deal with it."
        };

        public const int XRANGE = 400;
        public const int YRANGE = 360;
        public const int YPOS = 620;
        public const int SLIDERW = 1050;
        public const int SLIDERH = 36;
        public const int LVLSLIDERW = 250;
        public const int LVLSLIDERH = 30;
        /// <summary>
        /// Starts with the four thresholds below 100. readonly only stops the field from being
        /// reassigned, so addToList can still append to this same list.
        /// </summary>
        public static readonly List<int> upgradePointList = new List<int>{
            10, 25, 50, 75
        };

        /// <summary>
        /// Appends 100, then 150, then every further multiple of 100 up to 99900, so the list stays
        /// ascending. For example, i = 1 adds 100 and 150, i = 2 adds 200, and i = 999 adds 99900,
        /// giving 1004 entries after one call. Each further call appends the whole run again, so
        /// the contents depend on how many times this has been called.
        /// </summary>
        public static void addToList()
        {
            for (int i = 1; i < 1000; i++)
            {
                upgradePointList.Add(100*i);
                // 150 is added right after 100 so that it falls between 100 and 200 and the order
                // stays sorted.
                if(i == 1)
                {
                    upgradePointList.Add(150);
                }
            }
        }

        /// <summary>
        /// Looks up a localization term by key through I2's ScriptLocalization, so the text
        /// returned follows the currently selected language.
        /// </summary>
        public static string GetString(string key)
        {
            return ScriptLocalization.Get(key);
        }
        /// <summary>
        /// Enum members are numbered 0, 1, 2 and so on by position, so inserting one in the middle
        /// changes the value of every later member.
        /// </summary>
        public enum BuyOption { One, Ten, Hundred, Max };
        public enum UpgradeOption { One, Five, Twentyfive, Max };
        /// <summary>
        /// These are plain int constants rather than an enum, so they can be used as ints without
        /// casts. They run from 0 to 8 without gaps, nine values, the same as UPGRADES.
        /// </summary>
        public struct U
        {
            public const int Prod = 0;
            public const int Speed = 1;
            public const int Cost = 2;
            public const int TapCrit = 3;
            public const int TapCritProd = 4;
            public const int ColCrit = 5;
            public const int ColCritProd = 6;
            public const int TimeCrit = 7;
            public const int TimeCritProd = 8;
        }
        /// <summary>
        /// Unset sits mid-list at value 6, so it is not the default value of Offer. The default is
        /// 0, which is TwiceAM.
        /// </summary>
        public enum Offer { TwiceAM, Rate, Matter, DarkMatter, Confirm, GPG, Unset, Speed, Prod, Tap, Sell, SellConf, LoadConf, Delete }
        /// <summary>
        /// default(MenuStates) is Buildings, the first member.
        /// </summary>
        public enum MenuStates { Buildings, Upgrades, Options, Prestige, Shop, Abilities, Update, Promo }
        /// <summary>
        /// Artifact indices from 0 to 20 without gaps, twenty-one values, the same as ARTIFACTS.
        /// TapCrit through TimeCritProd also appear in U but with different numbers; for example,
        /// TapCrit is 3 in U and 13 here. The two sets therefore cannot be swapped for each other.
        /// </summary>
        public struct A
        {
            public const int Tap = 0;
            public const int Prod = 1;
            public const int Cost = 2;
            public const int Speed = 3;
            public const int Idle = 4;
            public const int Dual = 5;
            public const int Anti = 6;
            public const int Recov = 7;
            public const int Improv = 8;
            public const int Preserv = 9;
            public const int Sustain = 10;
            public const int Eternity = 11;
            public const int Luck = 12;
            public const int TapCrit = 13;
            public const int TapCritProd = 14;
            public const int ColCrit = 15;
            public const int ColCritProd = 16;
            public const int TimeCrit = 17;
            public const int TimeCritProd = 18;
            public const int Gift = 19;
            public const int Chrono = 20;
        }
    }
}
