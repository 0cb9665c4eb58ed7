/*
 * Declares element commands: each class derives from PlaceElement and only overrides Element to
 * return one fixed ExpertElement member, so all behaviour is inherited and the classes differ in
 * that one value. The classes come in series (JTA_K, JTA_W, JBA, JDA, JDSD, JM_W, JTA_RAD, JTB,
 * JVB_N, JVB_V and JXA), and within a series the suffix after the series name selects the member
 * with that suffix. Every class is marked with Manual transaction mode.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Braberex.Commands
{
    /// <summary>
    /// Manual mode means Revit opens no transaction for the command, so any model change has to
    /// happen inside a transaction the running code starts itself, as LoadFamily and ImportChannels
    /// do.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_150 : PlaceElement
    {
        /// <summary>
        /// This expression-bodied getter holds no state: every read returns ButtonJTA_K_150, so the
        /// value can be read any number of times.
        /// </summary>
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_150; }
    }
    /// <summary>
    /// The compiler never checks that the class suffix and the enum suffix agree, so a class copied
    /// from a neighbour needs both names edited; a stale enum name would compile and return the
    /// neighbour's value.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_200 : PlaceElement
    {
        /// <summary>
        /// The override keyword requires PlaceElement to declare Element abstract, virtual or
        /// override; these classes only supply the value.
        /// </summary>
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_200; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_250 : PlaceElement
    {
        /// <summary>
        /// No constructor is declared, so each class keeps the implicit public parameterless one
        /// that reflection-based creation, such as Activator.CreateInstance in CommandExecutor,
        /// needs.
        /// </summary>
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_250; }
    }
    /// <summary>
    /// JTA_K steps by 50 from 150 to 400: 150, 200, 250, 300, 350, 400.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_300 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_300; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_350 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_350; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_400 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_400; }
    }
    /// <summary>
    /// From here the JTA_K suffixes are 550, 800 and 1050, followed by 3000 and 6000 below.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_550 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_550; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_800 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_800; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_1050 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_1050; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_3000 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_3000; }
    }
    /// <summary>
    /// ButtonJTA_K_6000 closes the eleven JTA_K classes.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_K_6000 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_K_6000; }
    }
    /// <summary>
    /// JTA_W uses exactly the eleven JTA_K suffixes, 150 to 6000, and each class returns the
    /// ButtonJTA_W member with its own suffix; keeping the two lists matched means a size in one
    /// series has a command in the other.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_150 : PlaceElement
    {
        /// <summary>
        /// This returns a JTA_W member, not the JTA_K one with the same number; the series part of
        /// the name is what separates the two.
        /// </summary>
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_150; }
    }
    /// <summary>
    /// The Transaction attribute is repeated on every class rather than left to the base; each
    /// concrete class here carries its own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_200 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_200; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_250 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_250; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_300 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_300; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_350 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_350; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_400 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_400; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_550 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_550; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_800 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_800; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_1050 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_1050; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_3000 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_3000; }
    }
    /// <summary>
    /// In this document JTA_K and JTA_W are the only series with LoadFamily commands and the only
    /// families ImportChannels writes; the series below have element commands only.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_W_6000 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_W_6000; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJBA_1 : PlaceElement
    {
        /// <summary>
        /// Like every getter here it returns a constant enum member; no lookup or parsing of the
        /// class name takes place.
        /// </summary>
        public override ExpertElement Element { get => ExpertElement.ButtonJBA_1; }
    }
    /// <summary>
    /// The JBA classes run from 1 to 8, each returning the ExpertElement member with the same
    /// suffix. A new size needs both the enum member and a class here.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJBA_2 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJBA_2; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJBA_3 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJBA_3; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJBA_4 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJBA_4; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJBA_5 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJBA_5; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJBA_6 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJBA_6; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJBA_7 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJBA_7; }
    }
    /// <summary>
    /// JBA_8 is the last JBA class, and the members skip nothing between 1 and 8.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJBA_8 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJBA_8; }
    }
    /// <summary>
    /// JDA has six classes, with suffixes 10, 12, 14, 16, 20 and 25, each returning the ButtonJDA
    /// member with the same number.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDA_10 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDA_10; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDA_12 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDA_12; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDA_14 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDA_14; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDA_16 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDA_16; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDA_20 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDA_20; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDA_25 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDA_25; }
    }
    /// <summary>
    /// JDSD has eleven classes: 20, 25, 30, 45, 60, 90, 120, 130 and 150, then 400 and 450.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_20 : PlaceElement
    {
        /// <summary>
        /// JDSD_20 and JDA_20 share a number but return ButtonJDSD_20 and ButtonJDA_20, two
        /// separate enum members.
        /// </summary>
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_20; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_25 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_25; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_30 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_30; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_45 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_45; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_60 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_60; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_90 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_90; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_120 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_120; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_130 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_130; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_150 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_150; }
    }
    /// <summary>
    /// After 150 the JDSD list continues directly at 400.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_400 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_400; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJDSD_450 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJDSD_450; }
    }
    /// <summary>
    /// JM_W and the JTA_RAD series below share five suffixes (4022, 5030, 5334, 5542 and 7248), so
    /// each JM_W class has a JTA_RAD class with the same number.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJM_W_4022 : PlaceElement
    {
        /// <summary>
        /// ButtonJM_W_4022 is the first and smallest of the five JM_W members.
        /// </summary>
        public override ExpertElement Element { get => ExpertElement.ButtonJM_W_4022; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJM_W_5030 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJM_W_5030; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJM_W_5334 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJM_W_5334; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJM_W_5542 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJM_W_5542; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJM_W_7248 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJM_W_7248; }
    }
    /// <summary>
    /// JTA_RAD is a series separate from JTA_K and JTA_W: its suffixes follow the JM_W list, and
    /// its classes return ButtonJTA_RAD members.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_RAD_4022 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_RAD_4022; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_RAD_5030 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_RAD_5030; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_RAD_5334 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_RAD_5334; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_RAD_5542 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_RAD_5542; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTA_RAD_7248 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTA_RAD_7248; }
    }
    /// <summary>
    /// JTB has only two classes, 60226 and 60243.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTB_60226 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTB_60226; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJTB_60243 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJTB_60243; }
    }
    /// <summary>
    /// JVB comes in N and V variants with the same three suffixes: 2815, 3817 and 5030.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJVB_N_2815 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJVB_N_2815; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJVB_N_3817 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJVB_N_3817; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJVB_N_5030 : PlaceElement
    {
        /// <summary>
        /// 5030 also occurs in JM_W, JTA_RAD and JVB_V, but each class returns the member of its
        /// own series, so equal numbers never map to the same enum value.
        /// </summary>
        public override ExpertElement Element { get => ExpertElement.ButtonJVB_N_5030; }
    }
    /// <summary>
    /// The V classes mirror the N classes one for one; only the letter in the class name and the
    /// returned member differ.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJVB_V_2815 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJVB_V_2815; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJVB_V_3817 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJVB_V_3817; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJVB_V_5030 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJVB_V_5030; }
    }
    /// <summary>
    /// JXA has eight classes whose suffixes all appear in JTA_K: the list is the JTA_K list without
    /// 150, 250 and 300.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJXA_200 : PlaceElement
    {
        /// <summary>
        /// ButtonJXA_200 matches the number of JTA_K_200 yet is its own enum member.
        /// </summary>
        public override ExpertElement Element { get => ExpertElement.ButtonJXA_200; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJXA_350 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJXA_350; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJXA_400 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJXA_400; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJXA_550 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJXA_550; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJXA_800 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJXA_800; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJXA_1050 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJXA_1050; }
    }
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJXA_3000 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJXA_3000; }
    }
    /// <summary>
    /// ButtonJXA_6000 ends the file; a new series is added as further classes like these, each with
    /// the Manual attribute and one Element override.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PlaceElementJXA_6000 : PlaceElement
    {
        public override ExpertElement Element { get => ExpertElement.ButtonJXA_6000; }
    }
}
