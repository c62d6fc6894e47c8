/*
 * clabext.c - a small replacement for the functions the project's buddy.dll
 * had beyond BuDDy, written from the declarations in 001_buddysharp/src/Bdd.cs and their
 * callers (CLab reads each CSP variable's valid values out of a BDD with them).
 * Everything else comes from BuDDy 2.4 itself (Debian's libbdd), which the
 * built buddy.dll links against.
 *
 *   bdd_clabBegin(dom, n)      allocate a table of n variables, variable i
 *                              with dom[i] values, all unmarked.
 *   bdd_extractvalues(b, dom, domStart, n, bddVar2cspVar)
 *                              mark (i, j) when some satisfying assignment of
 *                              b gives variable i the index j. Variable i is
 *                              encoded on the BDD variables v (0 <= v <
 *                              bdd_varnum()) with bddVar2cspVar[v] == i; BDD
 *                              variable domStart[i] + k carries bit k (weight
 *                              2^k) of the index, as BDDLayout.BooleanVector
 *                              lays them out (its first entry is the MSB).
 *   bdd_valExist(i, j)         1 where marked, else 0 (also 0 out of range).
 *   bdd_clabEnd(n)             free the table.
 *
 * BuDDy may collect garbage inside any operation, so every intermediate BDD
 * is held with bdd_addref and released with bdd_delref.
 */
#include <stdlib.h>
#include <bdd.h>

static char **clab_valid = NULL; /* clab_valid[i][j]: index j of variable i occurs */
static int *clab_dom = NULL;     /* number of values of each variable */
static int clab_num = 0;         /* number of variables in the table */

void bdd_clabEnd(int n)
{
   int i;
   (void)n; /* the table knows its own size */
   for (i = 0; i < clab_num; i++)
      free(clab_valid[i]);
   free(clab_valid);
   free(clab_dom);
   clab_valid = NULL;
   clab_dom = NULL;
   clab_num = 0;
}

void bdd_clabBegin(int *dom, int n)
{
   int i;
   bdd_clabEnd(clab_num);
   if (n <= 0 || dom == NULL)
      return;
   clab_valid = (char **)calloc((size_t)n, sizeof(char *));
   clab_dom = (int *)calloc((size_t)n, sizeof(int));
   if (clab_valid == NULL || clab_dom == NULL)
   {
      free(clab_valid);
      free(clab_dom);
      clab_valid = NULL;
      clab_dom = NULL;
      return;
   }
   clab_num = n;
   for (i = 0; i < n; i++)
   {
      clab_dom[i] = dom[i] > 0 ? dom[i] : 0;
      clab_valid[i] = (char *)calloc((size_t)clab_dom[i] + 1, 1);
   }
}

int bdd_valExist(int i, int j)
{
   if (i < 0 || i >= clab_num || j < 0 || j >= clab_dom[i] || clab_valid[i] == NULL)
      return 0;
   return clab_valid[i][j] ? 1 : 0;
}

/* The cube that gives variable i (bits at domStart + k) the index j. */
static BDD clab_cube(int i, int j, int domStart, int varnum, const int *map)
{
   BDD cube = bdd_addref(bddtrue);
   int v;
   for (v = varnum - 1; v >= 0; v--)
   {
      int k = v - domStart;
      BDD lit, next;
      if (map[v] != i || k < 0)
         continue;
      lit = (k < 31 && ((j >> k) & 1)) ? bdd_ithvar(v) : bdd_nithvar(v);
      next = bdd_addref(bdd_and(cube, lit)); /* ithvar/nithvar need no ref */
      bdd_delref(cube);
      cube = next;
   }
   return cube;
}

void bdd_extractvalues(BDD b, int *dom, int *domStart, int n, int *bddVar2cspVar)
{
   int varnum, i, j, v, nothers;
   int *others;

   if (clab_valid == NULL || dom == NULL || domStart == NULL || bddVar2cspVar == NULL)
      return;
   if (n > clab_num)
      n = clab_num;
   for (i = 0; i < n; i++)
      for (j = 0; j < clab_dom[i]; j++)
         clab_valid[i][j] = 0;
   if (!bdd_isrunning() || b == bddfalse)
      return;

   varnum = bdd_varnum();
   others = (int *)malloc(sizeof(int) * (size_t)(varnum > 0 ? varnum : 1));
   if (others == NULL)
      return;

   for (i = 0; i < n; i++)
   {
      BDD set, proj;
      int nbits = 0, limit = dom[i] < clab_dom[i] ? dom[i] : clab_dom[i];

      /* Project b onto variable i: quantify away every other BDD variable. */
      nothers = 0;
      for (v = 0; v < varnum; v++)
      {
         if (bddVar2cspVar[v] == i)
         {
            if (v - domStart[i] + 1 > nbits)
               nbits = v - domStart[i] + 1;
         }
         else
            others[nothers++] = v;
      }
      set = bdd_addref(bdd_makeset(others, nothers));
      proj = bdd_addref(bdd_exist(b, set));
      bdd_delref(set);

      for (j = 0; j < limit; j++)
      {
         BDD cube, hit;
         if (nbits < 31 && j >= (1 << nbits))
            break; /* not representable on the variable's bits */
         cube = clab_cube(i, j, domStart[i], varnum, bddVar2cspVar);
         hit = bdd_addref(bdd_and(proj, cube));
         clab_valid[i][j] = (hit != bddfalse);
         bdd_delref(hit);
         bdd_delref(cube);
      }
      bdd_delref(proj);
   }
   free(others);
}
