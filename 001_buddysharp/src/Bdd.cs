 using System;
 using System.Collections.Concurrent;
 using System.Runtime.InteropServices;
 
 namespace buddy_sharp
 {
 /// <summary>
 /// The bdd class is the base class of bdd's. This class basically composes
 /// the same as a value of the BDD type.
 /// 
 /// <p>
 /// Most of the operators have been redefined to perform their logic equivalent
 /// functions, so using a bdd should not be as awkward as using the BDD type.
 /// Here is a list of the redefined operators and their equivalent bdd
 /// functions:
 /// 
 /// <ul>
 /// <li><samp><b>!a</b> &lt=&gt bdd_not(a)</samp> <li><samp><b>a & b</b> &lt=&gt
 /// bdd_and(a,&nbsp;b)</samp>
 /// <li><samp><b>a ^ b</b> &lt=&gt bdd_xor(a,&nbsp;b)</samp> <li><samp><b>a |
 /// b</b> &lt=&gt bdd_or(a,&nbsp;b)</samp>
 /// <li><samp><b>a != b</b> &lt=&gt a.root != b.root</samp> <li><samp><b>a ==
 /// b</b> &lt=&gt a.root == b.root</samp>
 /// </ul>
 /// </summary>
 public class Bdd : IDisposable
 {
         /// <summary>
         /// Laid out sequentially so the native load call can write the loaded root straight into
         /// the single int field.
         /// </summary>
         [StructLayout(LayoutKind.Sequential)]
         public class Wrap
         {
                 int root;

                 /// <summary>
                 /// The returned Bdd takes its own reference on the loaded root, so the Wrap may be
                 /// dropped afterwards.
                 /// </summary>
                 public Bdd GetBdd()
                 {
                         return (new Bdd(root));
                 }
         }

         /// <summary>
         /// Field order and types follow the native statistics structure, which the library fills
         /// in place; reordering or resizing fields would shift every value read back.
         /// </summary>
         [StructLayout(LayoutKind.Sequential)]
         public class Stat
         {
                 public CLong produced;

                 public int nodeNum, maxNodeNum, freeNodes, minFreeNodes,
                                 varNum, cacheSize, gbcNum;
         }

         /// <summary>
         /// Passed by reference to the native garbage collection handler, so the field order must
         /// match the native layout.
         /// </summary>
         [StructLayout(LayoutKind.Sequential)]
         public class GbcStat
         {
                 public int nodes, freeNodes;

                 public CLong time, sumTime;

                 public int num;
         }

         /// <summary>
         /// Filled in place by the native cache statistics call; all counters are C unsigned longs
         /// (32-bit on Windows) and their order must match the native structure.
         /// </summary>
         [StructLayout(LayoutKind.Sequential)]
         public class CacheStat
         {
                 public CULong uniqueAccess, uniqueChain, uniqueHit, uniqueMiss,
                                 opHit, opMiss, swapCount;
         }

         /// <summary>
         /// Operator codes passed as opr to Apply, AppEx, AppAll and AppUni; the numbers must match
         /// the native operator table.
         /// </summary>
         private const int opAnd = 0;

         private const int opXor = 1;

         private const int opOr = 2;

         private const int opNand = 3;

         private const int opNor = 4;

         private const int opImp = 5; // Logical 'implication'

         private const int opBiImp = 6; // Logical 'bi-implication'

         private const int opDiff = 7; // Set difference

         private const int opLess = 8; // P and not Q

         private const int opInvImp = 9; // Q => P

         private const int opNot = 10; // Logical not

         private const int opSimplify = 11;

         /// <summary>
         /// Method codes for Reorder, AutoReorder and AutorReorderTimes; the numbers must match the
         /// native method codes.
         /// </summary>
         private const int REORDER_NONE = 0;

         private const int REORDER_WIN2 = 1;

         private const int REORDER_WIN2ITE = 2;

         private const int REORDER_SIFT = 3;

         private const int REORDER_SIFTITE = 4;

         private const int REORDER_WIN3 = 5;

         private const int REORDER_WIN3ITE = 6;

         private const int REORDER_RANDOM = 7;

         /// <summary>
         /// Values for the fixxed argument of AddVarBlock and IntAddVarBlock.
         /// </summary>
         private const int REORDER_FREE = 0;

         private const int REORDER_FIXED = 1;

         /// <summary>
         /// Native error codes are negative; ErrString turns any of them into a message.
         /// </summary>
         private const int MEMORY = -1;

         private const int VAR = -2;

         private const int RANGE = -3;

         private const int DEREF = -4;

         private const int RUNNING = -5;

         private const int FILE = -6;

         private const int FORMAT = -7;

         private const int ORDER = -8;

         private const int BREAK = -9;

         private const int VARNUM = -10;

         private const int NODES = -11;

         private const int OP = -12;

         private const int VARSET = -13;

         private const int VARBLK = -14;

         private const int DECVNUM = -15;

         private const int REPLACE = -16;

         private const int NODENUM = -17;

         private const int ILLBDD = -18;

         private const int SIZE = -19;

         private const int BVEC_SIZE = -20;

         private const int BVEC_SHIFT = -21;

         private const int BVEC_DIVZERO = -22;

         private const int ERRNUM = 24;

         /// <summary>
         /// Native node index; it means something only while the library is running, and only while
         /// this wrapper holds its reference.
         /// </summary>
         private int root;

         [DllImport("buddy.dll")]
         private static extern void bdd_addref(int root);

         [DllImport("buddy.dll")]
         private static extern void bdd_delref(int root);

         [DllImport("buddy.dll")]
         private static extern int bdd_init(int nodesize, int cachesize);

         [DllImport("buddy.dll")]
         private static extern void bdd_done();

         [DllImport("buddy.dll")]
         private static extern int bdd_setvarnum(int num);

         [DllImport("buddy.dll")]
         private static extern int bdd_extvarnum(int num);

         [DllImport("buddy.dll")]
         private static extern int bdd_isrunning();

         [DllImport("buddy.dll")]
         private static extern int bdd_setmaxnodenum(int size);

         [DllImport("buddy.dll")]
         private static extern int bdd_setmaxincrease(int size);

         [DllImport("buddy.dll")]
         private static extern int bdd_setminfreenodes(int n);

         [DllImport("buddy.dll")]
         private static extern int bdd_getnodenum();

         [DllImport("buddy.dll")]
         private static extern int bdd_getallocnum();

         [DllImport("buddy.dll")]
         private static extern IntPtr bdd_versionstr();

         [DllImport("buddy.dll")]
         private static extern int bdd_versionnum();

         [DllImport("buddy.dll")]
         private static extern void bdd_stats([In][MarshalAs(UnmanagedType.LPStruct)] Stat stat);

         [DllImport("buddy.dll")]
         private static extern void bdd_cachestats([In][MarshalAs(UnmanagedType.LPStruct)] CacheStat s);

         [DllImport("buddy.dll")]
         private static extern void bdd_printstat();

         [DllImport("buddy.dll")]
         private static extern void bdd_default_gbchandler(int pre, [In][MarshalAs(UnmanagedType.LPStruct)] GbcStat s);

         [DllImport("buddy.dll")]
         private static extern void bdd_default_errhandler(int e);

         [DllImport("buddy.dll")]
         private static extern IntPtr bdd_errstring(int e);

         [DllImport("buddy.dll")]
         private static extern void bdd_clear_error();

         [DllImport("buddy.dll")]
         private static extern int bdd_true();

         [DllImport("buddy.dll")]
         private static extern int bdd_false();

         [DllImport("buddy.dll")]
         private static extern int bdd_varnum();

         [DllImport("buddy.dll")]
         private static extern int bdd_ithvar(int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_nithvar(int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_var(int root);

         [DllImport("buddy.dll")]
         private static extern int bdd_low(int root);

         [DllImport("buddy.dll")]
         private static extern int bdd_high(int root);

         [DllImport("buddy.dll")]
         private static extern void bdd_gbc();

         [DllImport("buddy.dll")]
         private static extern int bdd_makeset([In][MarshalAs(UnmanagedType.LPArray)] int[] v, int n);

         [DllImport("buddy.dll")]
         private static extern IntPtr bdd_newpair();

         [DllImport("buddy.dll")]
         private static extern int bdd_setpair(IntPtr pair, int oldvar, int newvar);

         [DllImport("buddy.dll")]
         private static extern int bdd_setpairs(IntPtr pair, [In][MarshalAs(UnmanagedType.LPArray)] int[] oldvar, [In][MarshalAs(UnmanagedType.LPArray)] int[] newvar, int size);

         [DllImport("buddy.dll")]
         private static extern int bdd_setbddpair(IntPtr pair, int oldvar, int newvar);

         [DllImport("buddy.dll")]
         private static extern int bdd_setbddpairs(IntPtr pair, [In][MarshalAs(UnmanagedType.LPArray)] int[] oldvar, [In][MarshalAs(UnmanagedType.LPArray)] int[] newvar, int size);

         [DllImport("buddy.dll")]
         private static extern void bdd_resetpair(IntPtr pair);

         [DllImport("buddy.dll")]
         private static extern void bdd_freepair(IntPtr pair);

         [DllImport("buddy.dll")]
         private static extern int bdd_setcacheratio(int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_not(int r);

         [DllImport("buddy.dll")]
         private static extern void bdd_clabBegin([In][MarshalAs(UnmanagedType.LPArray)] int[] dom, int cspVarNumIn);

         [DllImport("buddy.dll")]
         private static extern void bdd_clabEnd(int cspVarNumIn);

         [DllImport("buddy.dll")]
         private static extern int bdd_valExist(int i, int j);

         [DllImport("buddy.dll")]
         private static extern void bdd_extractvalues(int b, [In][MarshalAs(UnmanagedType.LPArray)] int[] dom, [In][MarshalAs(UnmanagedType.LPArray)] int[] domStartIn, int cspVarNumIn, [In][MarshalAs(UnmanagedType.LPArray)] int[] bddVar2cspVarIn);

         [DllImport("buddy.dll")]
         private static extern int bdd_apply(int left, int right, int opr);

         [DllImport("buddy.dll")]
         private static extern int bdd_and(int l, int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_or(int l, int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_xor(int l, int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_imp(int l, int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_biimp(int l, int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_ite(int f, int g, int h);

         [DllImport("buddy.dll")]
         private static extern int bdd_restrict(int r, int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_constrain(int f, int c);

         [DllImport("buddy.dll")]
         private static extern int bdd_replace(int r, IntPtr pair);

         [DllImport("buddy.dll")]
         private static extern int bdd_compose(int f, int g, int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_veccompose(int f, IntPtr pair);

         [DllImport("buddy.dll")]
         private static extern int bdd_simplify(int f, int d);

         [DllImport("buddy.dll")]
         private static extern int bdd_exist(int r, int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_forall(int r, int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_unique(int r, int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_appex(int left, int right, int opr, int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_appall(int left, int right, int opr, int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_appuni(int left, int right, int opr, int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_support(int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_satone(int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_satoneset(int r, int var, int pol);

         [DllImport("buddy.dll")]
         private static extern int bdd_fullsatone(int r);

         [DllImport("buddy.dll")]
         private static extern double bdd_satcount(int r);

         [DllImport("buddy.dll")]
         private static extern double bdd_satcountset(int r, int varset);

         [DllImport("buddy.dll")]
         private static extern double bdd_satcountln(int r);

         [DllImport("buddy.dll")]
         private static extern double bdd_satcountlnset(int r, int varset);

         [DllImport("buddy.dll")]
         private static extern int bdd_nodecount(int r);

         [DllImport("buddy.dll")]
         private static extern double bdd_pathcount(int r);

         [DllImport("buddy.dll")]
         private static extern void bdd_printall();

         [DllImport("buddy.dll")]
         private static extern void bdd_printtable(int r);

         [DllImport("buddy.dll")]
         private static extern void bdd_printset(int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_fnprintdot(string fname, int r);

         [DllImport("buddy.dll")]
         private static extern void bdd_printdot(int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_fnsave(string fname, int r);

         [DllImport("buddy.dll")]
         private static extern int bdd_fnload(String fname, [In][MarshalAs(UnmanagedType.LPStruct)] Wrap w);

         [DllImport("buddy.dll")]
         private static extern int bdd_swapvar(int v1, int v2);

         [DllImport("buddy.dll")]
         private static extern void bdd_default_reohandler(int prestate);

         [DllImport("buddy.dll")]
         private static extern void bdd_reorder(int method);

         [DllImport("buddy.dll")]
         private static extern int bdd_reorder_gain();

         [DllImport("buddy.dll")]
         private static extern void bdd_clrvarblocks();

         [DllImport("buddy.dll")]
         private static extern int bdd_addvarblock(int var, int fixxed);

         [DllImport("buddy.dll")]
         private static extern int bdd_intaddvarblock(int first, int last, int fixxed);

         [DllImport("buddy.dll")]
         private static extern void bdd_varblockall();

         [DllImport("buddy.dll")]
         private static extern int bdd_autoreorder(int method);

         [DllImport("buddy.dll")]
         private static extern int bdd_autoreorder_times(int method, int num);

         [DllImport("buddy.dll")]
         private static extern int bdd_var2level(int var);

         [DllImport("buddy.dll")]
         private static extern int bdd_level2var(int level);

         [DllImport("buddy.dll")]
         private static extern int bdd_getreorder_times();

         [DllImport("buddy.dll")]
         private static extern int bdd_getreorder_method();

         [DllImport("buddy.dll")]
         private static extern void bdd_enable_reorder();

         [DllImport("buddy.dll")]
         private static extern void bdd_disable_reorder();

         [DllImport("buddy.dll")]
         private static extern int bdd_reorder_verbose(int v);

         [DllImport("buddy.dll")]
         private static extern void bdd_setvarorder(int[] neworder);

         [DllImport("buddy.dll")]
         private static extern void bdd_printorder();

         private bool disposed = false;

         /// <summary>
         /// Roots of wrappers finalized without Dispose. BuDDy is not thread-safe, so the finalizer
         /// thread only queues them, and the next wrapper made releases them.
         /// </summary>
         private static ConcurrentQueue<int> finalizedRoots = new ConcurrentQueue<int>();

         /// <summary>
         /// The default wrapper holds root 0 without taking a reference, yet Dispose still releases
         /// root 0 once.
         /// </summary>
         public Bdd()
         {
                 root = 0;
         }

         public Bdd(Bdd r)
         {
                 // Each wrapper holds one native reference on its root, taken here and given back
                 // in Dispose, so the node stays alive in the native table while this object
                 // lives.
                 bdd_addref(root = r.root);
         }

         /// <summary>
         /// Every native call that returns a node passes through this constructor, which adds the
         /// reference the wrapper will later release; wrapping a root without it would let the
         /// native garbage collector reclaim nodes still in use.
         /// </summary>
         private Bdd(int r)
         {
                 bdd_addref(root = r);
                 int finalized;
                 while (finalizedRoots.TryDequeue(out finalized))
                         bdd_delref(finalized);
         }

         /// <summary>
         /// Releases the native reference at most once; the disposed flag keeps a second Dispose or
         /// a later finalizer run from dropping the count again.
         /// </summary>
         public void Dispose()
         {
                 if (!disposed)
                 {
                         bdd_delref(root);
                 }
                 disposed = true;
                 // Once the reference is released the finalizer has nothing left to do, so it is
                 // taken off the finalization queue.
                 GC.SuppressFinalize(this);      // since we have done it
                 // manually
         }

         /// <summary>
         /// Runs only for wrappers that were never disposed, and queues their native reference for
         /// the next wrapper made to release.
         /// </summary>
         ~Bdd()
         {
                 if (!disposed)
                         finalizedRoots.Enqueue(root);
         }

         /// <summary>
         /// bdd_init - Initializes the BuDDy package. </summary>
         public static int Init(int nodeSize, int cacheSize)
         {
                 // Must run before any other call here, since every Bdd built earlier would hold a
                 // root from a table that does not exist yet; roots still queued are from it too.
                 finalizedRoots.Clear();
                 return bdd_init(nodeSize, cacheSize);
         }

         /// <summary>
         /// bdd_done -Shuts down the BuDDy module. </summary>
         public static void Done()
         {
                 // Dispose every wrapper first: afterwards their roots are meaningless.
                 bdd_done();
         }

         /// <summary>
         /// bdd_setvarnum - Sets the number of variables used. </summary>
         public static int SetVarNum(int num)
         {
                 // Variables are numbered from 0 to num - 1; IthVar and NithVar accept only
                 // indices in that range.
                 return bdd_setvarnum(num);
         }

         /// <summary>
         /// bdd_extvarnum - Appends the number of variables used. </summary>
         public static int ExtVarNum(int num)
         {
                 // Adds num variables after the existing ones, so with 4 variables and num 3 the
                 // new indices are 4, 5 and 6.
                 return bdd_extvarnum(num);
         }

         /// <summary>
         /// bdd_isrunning - Determines if the BuDDy module has been initialized. </summary>
         public static int IsRunning()
         {
                 return bdd_isrunning();
         }

         /// <summary>
         /// bdd_setmaxnodenum - Sets the max. number of nodes BuDDy are to use. </summary>
         public static int SetMaxNodeNum(int size)
         {
                 return bdd_setmaxnodenum(size);
         }

         /// <summary>
         /// bdd_setmaxincrease - Sets the max. number of nodes by which to increase the nodetable </summary>
         public static int SetMaxIncrease(int size)
         {
                 return bdd_setmaxincrease(size);
         }

         /// <summary>
         /// bdd_setminfreenodes - Sets the minimum number of nodes that should be left when the nodetable is
         /// increased </summary>
         public static int SetMinFreeNodes(int n)
         {
                 return bdd_setminfreenodes(n);
         }

         /// <summary>
         /// bdd_getnodenum - Gets the number of live nodes in all BDDs </summary>
         public static int GetNodeNum()
         {
                 return bdd_getnodenum();
         }

         /// <summary>
         /// bdd_getallocnum - Gets the number of allocated nodes in all BDDs </summary>
         public static int GetAllocNum()
         {
                 return bdd_getallocnum();
         }

         /// <summary>
         /// bdd_versionstr - Returns a string containing the version number </summary>
         public static string VersionStr()
         {
                 return Marshal.PtrToStringAnsi(bdd_versionstr());
         }

         /// <summary>
         /// Return the version number (an integer) of the BuDDy in use. </summary>
         public static int VersionNum()
         {
                 return bdd_versionnum();
         }

         /// <summary>
         /// Copies current statistics for BuDDy into the structure stat. </summary>
         public static void Stats(Stat stat)
         {
                 bdd_stats(stat);
         }

         /// <summary>
         /// Copies current statistics for BuDDy's cache into the structure stat. </summary>
         public static void CacheStats(CacheStat s)
         {
                 bdd_cachestats(s);
         }

         /// <summary>
         /// bdd_printstat - Prints statistical information for the BDD package. </summary>
         public static void PrintStat()
         {
                 bdd_printstat();
         }

         /// <summary>
         /// bdd_default_gbchandler - Invokes the default garbage collection handler. </summary>
         public static void DefaultGBCHandler(int pre, GbcStat s)
         {
                 bdd_default_gbchandler(pre, s);
         }

         /// <summary>
         /// bdd_default_errhandler - Invokes the default error handler. </summary>
         public static void DefaultErrHandler(int e)
         {
                 bdd_default_errhandler(e);
         }

         /// <summary>
         /// bdd_errstring - Returns a string representation of the BuDDy error number </summary>
         public static string ErrString(int e)
         {
                 return Marshal.PtrToStringAnsi(bdd_errstring(e));
         }

         /// <summary>
         /// Clear the error status. </summary>
         public static void ClearError()
         {
                 bdd_clear_error();
         }

         /// <summary>
         /// bdd_true - Gets a BDD representing the constant true </summary>
         public static Bdd True()
         {
                 // The constant nodes are also wrapped with a reference, so they are released on
                 // Dispose like any other result.
                 return (new Bdd(bdd_true()));
         }

         /// <summary>
         /// bdd_false - Gets a BDD representing the constant false </summary>
         public static Bdd False()
         {
                 return (new Bdd(bdd_false()));
         }

         /// <summary>
         /// bdd_varnum - Returns the number of defined variables. </summary>
         public static int VarNum()
         {
                 return bdd_varnum();
         }

         /// <summary>
         /// bdd_ithvar - Returns a BDD representing an ithvar
         /// 
         /// Returns a new BDD with the root node representing the ithvar. An ithvar
         /// is the variable in position i.
         /// </summary>
         public static Bdd IthVar(int var)
         {
                 return (new Bdd(bdd_ithvar(var)));
         }

         /// <summary>
         /// bdd_nithvar - Returns a BDD representing a nithvar
         /// 
         /// Returns a new BDD with the root node representing the nithvar . An
         /// nithvar is the negation of the variable in position i.
         /// </summary>
         public static Bdd NithVar(int var)
         {
                 return (new Bdd(bdd_nithvar(var)));
         }

         /// <summary>
         /// bdd_var - Find a BDD variable </summary>
         public static int Var(Bdd root)
         {
                 return bdd_var(root.root);
         }

         /// <summary>
         /// bdd_low - Find a BDD variables low branch </summary>
         public static Bdd Low(Bdd root)
         {
                 // Each branch comes back as a new wrapper with its own reference and must be
                 // disposed on its own.
                 return (new Bdd(bdd_low(root.root)));
         }

         /// <summary>
         /// bdd_high - Find a BDD variables high branch </summary>
         public static Bdd High(Bdd root)
         {
                 return (new Bdd(bdd_high(root.root)));
         }

         /// <summary>
         /// bdd_gbc - Invokes the garbage collector </summary>
         public static void Gbc()
         {
                 bdd_gbc();
         }

         /// <summary>
         /// bdd_makeset - Builds a BDD variable set.
         /// 
         /// The BDD root node represents a conjunction (AND) between the variables in
         /// the array. It can only be uesd as a variable set to quantifiers.
         /// </summary>
         public static Bdd MakeSet(int[] v, int n)
         {
                 // n is passed separately from the array, so it must not exceed v.Length; the
                 // native side reads n entries.
                 return (new Bdd(bdd_makeset(v, n)));
         }

         /// <summary>
         /// bdd_newpair - Allocates a new variable pair. </summary>
         public static IntPtr newPair()
         {
                 // The pair lives in native memory outside the reference counts; it stays
                 // allocated until freePair is called.
                 return bdd_newpair();
         }

         /// <summary>
         /// bdd_setpair - Associate two variables in a pair. </summary>
         public static int setPair(IntPtr pair, int oldVar, int newVar)
         {
                 return bdd_setpair(pair, oldVar, newVar);
         }

         /// <summary>
         /// bdd_setpairs - Associate two variables in a pair. </summary>
         public static int setPairs(IntPtr pair, int[] oldVar, int[] newVar, int size)
         {
                 // Both arrays are read for size entries, so each must hold at least size
                 // elements.
                 return bdd_setpairs(pair, oldVar, newVar, size);
         }

         /// <summary>
         /// bdd_setbddpair - Like setpair, but the new variable is specified by a BDD. </summary>
         public static int setBddPair(IntPtr pair, int oldVar, Bdd newVar)
         {
                 return bdd_setbddpair(pair, oldVar, newVar.root);
         }

         /// <summary>
         /// bdd_setbddpairs - Like setpairs, but the new variables are specified by a BDD
         /// array. </summary>
         public static int setBddPairs(IntPtr pair, int[] oldVar, Bdd[] newVar, int size)
         {
                 // Only the roots of newVar are passed, with no reference of their own, so newVar
                 // must stay undisposed for the call.
                 return bdd_setbddpairs(pair, oldVar, Array.ConvertAll(newVar, b => b.root), size);
         }

         /// <summary>
         /// bdd_resetpair - Reset a variable pair. </summary>
         public static void resetPair(IntPtr pair)
         {
                 bdd_resetpair(pair);
         }

         /// <summary>
         /// bdd_freepair - Free a variable pair. </summary>
         public static void freePair(IntPtr pair)
         {
                 // Any IntPtr still held for this pair is invalid after this call and must not be
                 // passed to Replace or VecCompose.
                 bdd_freepair(pair);
         }

         /// <summary>
         /// bdd_setcacheratio - Sets the ratio of cache size to node table size. </summary>
         public static int SetCacheRatio(int r)
         {
                 return bdd_setcacheratio(r);
         }

         /// <summary>
         /// Finds the complement of r. </summary>
         public static Bdd Not(Bdd r)
         {
                 return (new Bdd(bdd_not(r.root)));
         }

         /// <summary>
         /// bdd_clabBegin - Prepares efficient extraction of all values in a domain. </summary>
         public static void ClabBegin(int[] dom, int cspVarNumIn)
         {
                 bdd_clabBegin(dom, cspVarNumIn);
         }

         /// <summary>
         /// bdd_clabEnd - Release memory associated with efficient domain extraction
         /// </summary>
         public static void ClabEnd(int cspVarNumIn)
         {
                 bdd_clabEnd(cspVarNumIn);
         }

         /// <summary>
         /// bdd_valExist - Determines if bit j is true in the element at position i in
         /// the domain. </summary>
         public static int ValExist(int i, int j)
         {
                 return bdd_valExist(i, j);
         }

         /// <summary>
         /// bdd_extractvalues - Extract all values in a domain. </summary>
         public static void ExtractValues(Bdd b, int[] dom, int[] domStartIn, int cspVarNumIn, int[] bddVar2cspVarIn)
         {
                 // Arrays are passed by reference to native code; their lengths must fit what
                 // cspVarNumIn and the variable map imply.
                 bdd_extractvalues(b.root, dom, domStartIn, cspVarNumIn, bddVar2cspVarIn);
         }

         /// <summary>
         /// bdd_apply - Applies the operator opr to the operands left and right. </summary>
         public static Bdd Apply(Bdd left, Bdd right, int opr)
         {
                 // opr takes one of the operator codes defined at the top of this class.
                 return (new Bdd(bdd_apply(left.root, right.root, opr)));
         }

         /// <summary>
         /// bdd_and - Finds the logical 'and' of left and right. </summary>
         public static Bdd And(Bdd l, Bdd r)
         {
                 return (new Bdd(bdd_and(l.root, r.root)));
         }

         /// <summary>
         /// bdd_or - Finds the logical 'or' of left and right. </summary>
         public static Bdd Or(Bdd l, Bdd r)
         {
                 return (new Bdd(bdd_or(l.root, r.root)));
         }

         /// <summary>
         /// bdd_xor - Finds the logical 'xor' of left and right. </summary>
         public static Bdd Xor(Bdd l, Bdd r)
         {
                 return (new Bdd(bdd_xor(l.root, r.root)));
         }

         /// <summary>
         /// bdd_imp - Finds the logical 'implication' of left and right. </summary>
         public static Bdd Imp(Bdd l, Bdd r)
         {
                 return (new Bdd(bdd_imp(l.root, r.root)));
         }

         /// <summary>
         /// bdd_biimp - Finds the logical 'bi-implication' of left and right. </summary>
         public static Bdd BiImp(Bdd l, Bdd r)
         {
                 return (new Bdd(bdd_biimp(l.root, r.root)));
         }

         /// <summary>
         /// bdd_ite - Finds the logical if-then-else of f,g,h. </summary>
         public static Bdd Ite(Bdd f, Bdd g, Bdd h)
         {
                 return (new Bdd(bdd_ite(f.root, g.root, h.root)));
         }

         /// <summary>
         /// bdd_restrict - Restrict r to var. </summary>
         public static Bdd Restrict(Bdd r, Bdd var)
         {
                 return (new Bdd(bdd_restrict(r.root, var.root)));
         }

         /// <summary>
         /// bdd_constrain - Finds the generalized cofactor of f with respect to c.
         /// </summary>
         public static Bdd Constrain(Bdd f, Bdd c)
         {
                 return (new Bdd(bdd_constrain(f.root, c.root)));
         }

         /// <summary>
         /// bdd_replace - Replaces variables of r with other variables.
         /// 
         /// The variable pairs must first be established in pair, for instance
         /// with setPair(). If none of the variables in pair appear in r, then r
         /// is returned.
         /// </summary>
         public static Bdd Replace(Bdd r, IntPtr pair)
         {
                 // The pair is only read here, so the same pair may be used for many Replace calls
                 // and freed afterwards.
                 return (new Bdd(bdd_replace(r.root, pair)));
         }

         /// <summary>
         /// bdd_compose - Compose one BDD with another.
         /// 
         /// Performs a functional composition by substituting var in the BDD f
         /// with the BDD g. Returns the result as a BDD node. Corresponds to the
         /// function bdd_compose(BDD f, BDD g, int var)
         /// </summary>
         public static Bdd Compose(Bdd f, Bdd g, int var)
         {
                 return (new Bdd(bdd_compose(f.root, g.root, var)));
         }

         /// <summary>
         /// bdd_veccompose - Composes f with the variable pairs given in pair.
         /// </summary>
         public static Bdd VecCompose(Bdd f, IntPtr pair)
         {
                 return (new Bdd(bdd_veccompose(f.root, pair)));
         }

         /// <summary>
         /// bdd_simplify - Simplifies f within the domain d.
         /// </summary>
         public static Bdd Simplify(Bdd f, Bdd d)
         {
                 return (new Bdd(bdd_simplify(f.root, d.root)));
         }

         /// <summary>
         /// bdd_exist - Existential quantification of root by the set var </summary>
         public static Bdd Exist(Bdd r, Bdd var)
         {
                 return (new Bdd(bdd_exist(r.root, var.root)));
         }

         /// <summary>
         /// bdd_forall - Universal quantification of root by the set refered to by var </summary>
         public static Bdd Forall(Bdd r, Bdd var)
         {
                 return (new Bdd(bdd_forall(r.root, var.root)));
         }

         /// <summary>
         /// bdd_unique - Unique quantification of root by the set referred to by var
         /// 
         /// Performs a unique quantification of the r root node by the variable set
         /// depicted by var. Returns another root node representing the result as a
         /// bdd object. Corresponds to the function
         /// BDD bdd_unique(BDD r,BDD var);
         /// </summary>
         public static Bdd Unique(Bdd r, Bdd var)
         {
                 return (new Bdd(bdd_unique(r.root, var.root)));
         }

         /// <summary>
         /// bdd_appex - Apply and exists at the same time.
         /// 
         /// Performs the apply with operator opr immedately followed by an
         /// exist quantification with varset given by var on the resulting bdd
         /// node. The combined operation is much faster than the two operations
         /// executed separately. Returns this node as a new bdd object.
         /// Corresponds to the function BDD bdd_appex(BDD left,BDD right,int
         /// opr,BDD var);
         /// </summary>
         public static Bdd AppEx(Bdd left, Bdd right, int opr, Bdd var)
         {
                 // var must be a variable set such as one built by MakeSet or returned by Support.
                 return (new Bdd(bdd_appex(left.root, right.root, opr, var.root)));
         }

         /// <summary>
         /// bdd_appall - Apply and forall at the same time </summary>
         public static Bdd AppAll(Bdd left, Bdd right, int opr, Bdd var)
         {
                 return (new Bdd(bdd_appall(left.root, right.root, opr, var.root)));
         }

         /// <summary>
         /// bdd_appuni - Apply and unique at the same time </summary>
         public static Bdd AppUni(Bdd left, Bdd right, int opr, Bdd var)
         {
                 return (new Bdd(bdd_appuni(left.root, right.root, opr, var.root)));
         }

         /// <summary>
         /// bdd_support - Finds the support of r. The support is defined as the subset
         /// of variables in r.
         /// 
         /// Calculates a bdd node root defining a conjunction of all the variables
         /// present in r. Corresponds to the function, BDD bdd_support(BDD r)
         /// </summary>
         public static Bdd Support(Bdd r)
         {
                 return (new Bdd(bdd_support(r.root)));
         }

         /// <summary>
         /// bdd_satone - Returns a BDD assignment of r. The returned BDD represents
         /// one minterm of r.
         /// 
         /// Calculates a root node with only one path down to the terminal
         /// node "TRUE". Corresponds to the function BDD bdd_satone(BDD r)
         /// </summary>
         public static Bdd SatOne(Bdd r)
         {
                 return (new Bdd(bdd_satone(r.root)));
         }

         /// <summary>
         /// bdd_satoneset - Finds one assignment of r over the variable set var.
         /// 
         /// Variables in var that do not occur in r are assigned the polarity
         /// given by pol. The return value is a new BDD object. Corresponds to
         /// BDD bdd_satoneset(BDD r, BDD var, BDD pol)
         /// </summary>
         public static Bdd SatOneSet(Bdd r, Bdd var, Bdd pol)
         {
                 return (new Bdd(bdd_satoneset(r.root, var.root, pol.root)));
         }

         /// <summary>
         /// bdd_fullsatone - Returns one assignment of r that includes all variables </summary>
         public static Bdd FullSatOne(Bdd r)
         {
                 return (new Bdd(bdd_fullsatone(r.root)));
         }

         /// <summary>
         /// bdd_satcount - Count the number of combinations currently in the assignment of this equals the number of
         /// minterms for the function </summary>
         public static double SatCount(Bdd r)
         {
                 // Returns a double because the count can reach 2 to the power of the variable
                 // count; with 3 variables, true counts 8 and one IthVar counts 4.
                 return bdd_satcount(r.root);
         }

         /// <summary>
         /// bdd_satcountset - Count the number of combinations currently in the assignment of this, but limiting to the
         /// provided VarSet </summary>
         public static double SatCountSet(Bdd r, Bdd varSet)
         {
                 return bdd_satcountset(r.root, varSet.root);
         }

         /// <summary>
         /// bdd_satcountln - Finds the natural logarithm of the number of minterms </summary>
         public static double SatCountLn(Bdd r)
         {
                 // Use the log form when the plain count would overflow a double; ln 8 is about
                 // 2.08 for true over 3 variables.
                 return bdd_satcountln(r.root);
         }

         /// <summary>
         /// bdd_satcountlnset - Finds the natural logarithm of the number of minterms </summary>
         public static double SatCountLnSet(Bdd r, Bdd varSet)
         {
                 return bdd_satcountlnset(r.root, varSet.root);
         }

         /// <summary>
         /// Number of nodes in this bdd </summary>
         public static int NodeCount(Bdd r)
         {
                 return bdd_nodecount(r.root);
         }

         /// <summary>
         /// Finds how many paths there are in this </summary>
         public static double PathCount(Bdd r)
         {
                 return bdd_pathcount(r.root);
         }

         /// <summary>
         /// bdd_printall - Prints the current state of all the variables. </summary>
         public static void PrintAll()
         {
                 bdd_printall();
         }

         /// <summary>
         /// bdd_printtable - Prints a BDD to the standard ouput. </summary>
         public static void PrintTable(Bdd r)
         {
                 bdd_printtable(r.root);
         }

         /// <summary>
         /// bdd_printset - Prints the set of truth assignments of r. </summary>
         public static void PrintSet(Bdd r)
         {
                 bdd_printset(r.root);
         }

         /// <summary>
         /// Prints the dot representing the bdd to the specified file. </summary>
         public static int fnPrintDot(string fname, Bdd r)
         {
                 // The file name is marshalled as a native string; the return value is the native
                 // status code.
                 return bdd_fnprintdot(fname, r.root);
         }

         /// <summary>
         /// Prints the dot representing the bdd to the standard ouput. </summary>
         public static void PrintDot(Bdd r)
         {
                 bdd_printdot(r.root);
         }

         /// <summary>
         /// bdd_fnsave - Saves this to a file. </summary>
         public static int fnSave(string fName, Bdd r)
         {
                 return bdd_fnsave(fName, r.root);
         }

         /// <summary>
         /// bdd_fnload - loads a bdd from file and wraps it in a bdd.
         /// 
         /// Loads a BDD from the file fName. The root node read from the file
         /// is stored in w, from which it can be taken as a Bdd object.
         /// </summary>
         public static int fnLoad(string fName, Wrap w)
         {
                 // On success w holds a root with no reference of its own; GetBdd wraps it and
                 // adds one.
                 return bdd_fnload(fName, w);
         }

         /// <summary>
         /// bdd_swapvar - exchanges the position of two variables in the ordering
         /// 
         /// Exchanges the ordering of the two variables. If BDD_REORDER is enabled, no
         /// variables must be swapped directly, since the result is undefined and
         /// possibly illegal/inconsistent. Returns 0 on illegal variable number, 1 on
         /// success.
         /// </summary>
         public static int SwapVar(int v1, int v2)
         {
                 // With automatic reordering on, call DisableReorder first.
                 return bdd_swapvar(v1, v2);
         }

         /// <summary>
         /// bdd_default_reohandler - Default reorder handler </summary>
         public static void DefaultReoHandler(int preState)
         {
                 bdd_default_reohandler(preState);
         }

         /// <summary>
         /// bdd_reorder - Reorders the ordering.
         /// 
         /// Invokes the reordering algorithms. The method is one of the following
         /// pre-defined alternatives:
         /// 
         ///  REORDER_NONE The current order is preserved (default setting).
         /// 
         ///  REORDER_WIN2 Window-2 The ordering is reversed pair-wise as far as
         ///   possible. This is repeated until no further improvements are
         ///   possible.
         /// 
         ///  REORDER_WIN2ITE Increasing window-2 (Increasing window).
         /// 
         ///  REORDER_SIFT Sifting Variables are swapped until no further
         ///   improvements are possible.
         /// 
         ///  REORDER_SIFTITE Increasing sifting. Begins sifting 1 or 2 swaps forward or
         ///   backward. This is repeated as long as improvements are
         ///   acchieved. When no further improvements are possible, the variable
         ///   set extends by one or two variables in each direction. This repeats
         ///   until no further improvements are possible.
         /// 
         ///  REORDER_WIN3 3-window permutations: a permutation is done for all
         ///   available permutations for each group of 3 interlaced variables.
         ///   The ordering which gives the smallest BDD is chosen.
         /// 
         ///  REORDER_WIN3ITE Increasing 3-window permutations.
         /// 
         ///  REORDER_RANDOM Random positions in the order is chosen until no
         ///   smaller BDD is acchieved for 2 * NumberOfVariables steps.
         /// </summary>
         public static void Reorder(int method)
         {
                 bdd_reorder(method);
         }

         /// <summary>
         /// bdd_reorder_gain - Returns the number of nodes saved by the last reordering. </summary>
         public static int ReorderGain()
         {
                 return bdd_reorder_gain();
         }

         /// <summary>
         /// bdd_clrvarblocks - clears all BDD variable blocks storred.
         /// 
         /// Removes all predefined BDD variable blocks previously stored.
         /// </summary>
         public static void ClrVarBlocks()
         {
                 bdd_clrvarblocks();
         }

         /// <summary>
         /// bdd_addvarblock - Store a variable block for reordering. A variable block must
         /// be a set of variables. Note that every variable should be included in a
         /// block, otherwise they will not be reordered.
         /// 
         /// Max one var-block should be defineded per. variable. If none, all
         /// varables are reorderd.
         /// </summary>
         public static int AddVarBlock(Bdd var, int fixxed)
         {
                 // var is read as a variable set; fixxed takes REORDER_FREE or REORDER_FIXED.
                 return bdd_addvarblock(var.root, fixxed);
         }

         /// <summary>
         /// bdd_intaddvarblock - adds a range of variables as a var-block when reordering. </summary>
         public static int IntAddVarBlock(int first, int last, int fixxed)
         {
                 return bdd_intaddvarblock(first, last, fixxed);
         }

         /// <summary>
         /// bdd_varblockall - generates on var-block for reordering, comprising of all variables. </summary>
         public static void VarBlockAll()

         {
                 bdd_varblockall();
         }

         /// <summary>
         /// bdd_autoreorder - automatically reorder after defined criteria.
         /// 
         /// Defines automatic calling of the reordering operation. The method can be
         /// one of the pre-defined alternatives. The function bdd_reorder() can be
         /// called manually if more dynamics are wanted. If sifting and window
         /// permutation methods are used, beware that a lot of nodes are needed for
         /// intermediate BDDs. You should use the functions bdd_setmaxincrease()
         /// and bdd_setminfreenodes() to provide enough nodes for these
         /// intermediate BDD graphs.
         /// </summary>
         public static int AutoReorder(int method)
         {
                 return bdd_autoreorder(method);
         }

         /// <summary>
         /// bdd_autoreorder_times - Defines a given number of reorderings. </summary>
         public static int AutorReorderTimes(int method, int num)
         {
                 // num bounds how many automatic reorderings run, and GetReorderTimes reads it
                 // back.
                 return bdd_autoreorder_times(method, num);
         }

         /// <summary>
         /// bdd_var2level - get the level of a variable  </summary>
         public static int Var2Level(int var)
         {
                 return bdd_var2level(var);
         }

         /// <summary>
         /// bdd_level2var - get the variable on a level </summary>
         public static int Level2Var(int level)
         {
                 return bdd_level2var(level);
         }

         /// <summary>
         /// bdd_getreorder_times - Gets the number of reorderings defined by bdd_autoreorder_times() </summary>
         public static int GetReorderTimes()
         {
                 return bdd_getreorder_times();
         }

         /// <summary>
         /// bdd_getreorder_method - Gets the method used for reordering defined by bdd_autoreorder() or
         /// bdd_autoreorder_times() </summary>
         public static int GetReorderMethod()
         {
                 return bdd_getreorder_method();
         }

         /// <summary>
         /// bdd_enable_reorder - Enables automatic dynamic variable reordering as
         /// specified by a previous call to bdd_autoreorder() or
         /// bdd_autoreorder_times()
         /// </summary>
         public static void EnableReorder()
         {
                 bdd_enable_reorder();
         }

         /// <summary>
         /// bdd_disable_reorder - Disables automatic dynamics variable reordering. It
         /// can be enabled again by a later call to bdd_enable_reorder()
         /// </summary>
         public static void DisableReorder()
         {
                 bdd_disable_reorder();
         }

         /// <summary>
         /// bdd_reorder_verbose - Set verbosity level of reordering </summary>
         public static int ReorderVerbose(int v)
         {
                 return bdd_reorder_verbose(v);
         }

         /// <summary>
         /// Sets the varOrder. </summary>
         public static void setVarOrder(int[] newOrder)
         {
                 // The array is passed without a length, so it must list every variable exactly
                 // once.
                 bdd_setvarorder(newOrder);
         }

         /// <summary>
         /// Prints the varOrder. </summary>
         public static void PrintOrder()
         {
                 bdd_printorder();
         }

         // Overloaded operator methods

         /// <summary>
         /// Finds the logical 'and' of left and right. </summary>
         public static Bdd operator &(Bdd l, Bdd r)
         {
                 // The result is a new wrapper with its own reference; in a chain like a & b & c
                 // the middle result is never disposed here and is released only by the finalizer.
                 return And(l, r);
         }

         /// <summary>
         /// Finds the logical 'or' of left and right. </summary>
         public static Bdd operator |(Bdd l, Bdd r)
         {
                 return Or(l, r);
         }

         /// <summary>
         /// Finds the logical not of left. </summary>
         public static Bdd operator !(Bdd l)
         {
                 // Same ownership as the binary operators: the caller must dispose the result.
                 return Not(l);
         }

         /// <summary>
         /// Finds the logical 'xor' of left and right. </summary>
         public static Bdd operator ^(Bdd l, Bdd r)
         {
                 return Xor(l, r);
         }

         /// <summary>
         /// Compares root indices, not objects; equal functions share one node, so this is function
         /// equality while the library runs. A null operand throws NullReferenceException.
         /// </summary>
         public static bool operator !=(Bdd l, Bdd r)
         {
                 return !(l.root == r.root);
         }

         /// <summary>
         /// Two wrappers with the same root compare equal even if one was disposed, because the
         /// root field is never cleared.
         /// </summary>
         public static bool operator ==(Bdd l, Bdd r)
         {
                 return l.root == r.root;
         }
 }
 }
