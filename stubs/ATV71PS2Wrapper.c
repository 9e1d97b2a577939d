/*
 * Stand-in for the native parameter manager ATV71PS2Wrapper.dll, which can't be had here; it is no
 * part of the library. The test and example builds compile it with gcc (stubs/ATV71PS2Wrapper.targets)
 * into their output folder under the DLL's name. It reads its own plain-text PAM format (README.md),
 * keeps the parameters' values in memory and exports only the functions that the project calls.
 * A .NET bool is a 4-byte int here, a string argument UTF-8 text, and the strings handed out stay
 * owned by the stand-in.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

enum { NUMERICAL_TYPE = 1, LIST_TYPE = 2, MIXED_TYPE = 3 };

/* A value of a list parameter or a specific value of a mixed one, with its mnemonic. */
typedef struct { uint16_t value; int affected; char *mnemo; } item_t;

typedef struct
{
    uint16_t address, min, max, def, value;
    int type, safety, storage, is_signed, has_default, decimals, visible, protect, nitems;
    char *mnemo, *unit;
    item_t *items;
} param_t;

/* A family or an applicative function: identifier, name (functions only), parameters' addresses. */
typedef struct { uint16_t id; char *name; uint16_t *addresses; int count; } group_t;

/* Consecutive addresses of the description. */
typedef struct { uint16_t first; uint8_t count; } block_t;

typedef struct
{
    param_t *params;
    block_t *blocks;
    group_t *families, *functions;
    int nparams, nblocks, nfamilies, nfunctions;
} desc_t;

typedef struct { desc_t desc; int consistency; } pam_t;

typedef struct { pam_t *pam; uint8_t identifiers[4]; char *buffer; uint16_t size; } mailbox_t;

static void free_desc(desc_t *d)
{
    for (int i = 0; i < d->nparams; i++)
    {
        for (int j = 0; j < d->params[i].nitems; j++)
            free(d->params[i].items[j].mnemo);
        free(d->params[i].items);
        free(d->params[i].mnemo);
        free(d->params[i].unit);
    }
    for (int i = 0; i < d->nfamilies; i++)
        free(d->families[i].addresses);
    for (int i = 0; i < d->nfunctions; i++)
    {
        free(d->functions[i].name);
        free(d->functions[i].addresses);
    }
    free(d->params);
    free(d->blocks);
    free(d->families);
    free(d->functions);
    memset(d, 0, sizeof *d);
}

/* A whole decimal integer in [lo, hi]. */
static int number(const char *s, long lo, long hi, long *out)
{
    char *end;
    long v = strtol(s, &end, 10);
    *out = v;
    return *s && !*end && v >= lo && v <= hi;
}

/* "P address mnemonic type safety storage signed min max default|- decimals unit|- visible protected
   [value=MNEMONIC[*]...]" */
static int parse_param(desc_t *d, char **tok, int n)
{
    static const int field[] = { 1, 3, 4, 5, 6, 7, 8, 10, 12, 13 };
    static const long lo[] = { 0, 1, 0, 0, 0, -32768, -32768, 0, 0, 0 };
    static const long hi[] = { 65535, 5, 5, 3, 1, 65535, 65535, 9, 1, 1 };
    long v[10], def = 0;
    if (n < 14)
        return 0;
    for (int i = 0; i < 10; i++)
        if (!number(tok[field[i]], lo[i], hi[i], &v[i]))
            return 0;
    if (strcmp(tok[9], "-") != 0 && !number(tok[9], -32768, 65535, &def))
        return 0;
    for (int i = 0; i < d->nparams; i++)
        if (d->params[i].address == v[0])
            return 0;
    d->params = realloc(d->params, (d->nparams + 1) * sizeof *d->params);
    param_t *p = &d->params[d->nparams++];
    memset(p, 0, sizeof *p);
    p->address = v[0];
    p->type = v[1];
    p->safety = v[2];
    p->storage = v[3];
    p->is_signed = v[4];
    p->min = v[5];
    p->max = v[6];
    p->has_default = strcmp(tok[9], "-") != 0;
    p->def = p->value = def;
    p->decimals = v[7];
    p->visible = v[8];
    p->protect = v[9];
    p->mnemo = strdup(tok[2]);
    p->unit = strdup(strcmp(tok[11], "-") ? tok[11] : "");
    p->items = calloc(n - 14 + 1, sizeof *p->items);
    for (int i = 14; i < n; i++)
    {
        char *eq = strchr(tok[i], '=');
        long value;
        if (!eq)
            return 0;
        *eq = 0;
        size_t length = strlen(eq + 1);
        int affected = length && eq[length] == '*';
        if (length == (size_t)affected || !number(tok[i], -32768, 65535, &value))
            return 0;
        item_t *it = &p->items[p->nitems++];
        it->value = value;
        it->affected = affected;
        it->mnemo = strndup(eq + 1, length - affected);
    }
    return 1;
}

/* "F identifier address..." or "A identifier name address..." */
static int parse_group(group_t **groups, int *count, char **tok, int n, int named)
{
    long v;
    if (n < 2 + named || !number(tok[1], 0, 65535, &v))
        return 0;
    *groups = realloc(*groups, (*count + 1) * sizeof **groups);
    group_t *g = &(*groups)[(*count)++];
    g->id = v;
    g->name = named ? strdup(tok[2]) : NULL;
    g->addresses = calloc(n, sizeof *g->addresses);
    g->count = 0;
    for (int i = 2 + named; i < n; i++)
    {
        if (!number(tok[i], 0, 65535, &v))
            return 0;
        g->addresses[g->count++] = v;
    }
    return 1;
}

/* Parses size bytes of PAM text into d; on failure d is left empty. */
static int parse(desc_t *d, const char *buffer, int size)
{
    char *text = strndup(buffer, size < 0 ? 0 : size), *line_save, *line;
    int ok = 1;
    memset(d, 0, sizeof *d);
    for (line = strtok_r(text, "\n", &line_save); ok && line; line = strtok_r(NULL, "\n", &line_save))
    {
        char *tok[strlen(line) / 2 + 1], *save;
        int n = 0;
        for (char *t = strtok_r(line, " \t\r", &save); t; t = strtok_r(NULL, " \t\r", &save))
            tok[n++] = t;
        if (n == 0 || tok[0][0] == '#')
            continue;
        if (!strcmp(tok[0], "P"))
            ok = parse_param(d, tok, n);
        else if (!strcmp(tok[0], "F"))
            ok = parse_group(&d->families, &d->nfamilies, tok, n, 0);
        else if (!strcmp(tok[0], "A"))
            ok = parse_group(&d->functions, &d->nfunctions, tok, n, 1);
        else
            ok = 0;
    }
    free(text);
    for (int i = 0; ok && i < d->nparams; i++)
    {
        block_t *last = d->nblocks ? &d->blocks[d->nblocks - 1] : NULL;
        if (last && d->params[i].address == last->first + last->count && last->count < 255)
            last->count++;
        else
        {
            d->blocks = realloc(d->blocks, (d->nblocks + 1) * sizeof *d->blocks);
            d->blocks[d->nblocks++] = (block_t) { d->params[i].address, 1 };
        }
    }
    if (!ok)
        free_desc(d);
    return ok;
}

static param_t *find(pam_t *pam, uint16_t address)
{
    for (int i = 0; pam && i < pam->desc.nparams; i++)
        if (pam->desc.params[i].address == address)
            return &pam->desc.params[i];
    return NULL;
}

/* The index-th item of a parameter of that type. */
static item_t *item(pam_t *pam, uint16_t address, int type, int index)
{
    param_t *p = find(pam, address);
    return p && p->type == type && index >= 0 && index < p->nitems ? &p->items[index] : NULL;
}

static int in_range(const param_t *p, uint16_t v)
{
    if (p->is_signed)
        return (int16_t)v >= (int16_t)p->min && (int16_t)v <= (int16_t)p->max;
    return v >= p->min && v <= p->max;
}

static int is_item(const param_t *p, uint16_t v)
{
    for (int i = 0; i < p->nitems; i++)
        if (p->items[i].value == v)
            return 1;
    return 0;
}

/* The values as written in PAM text: read as signed for a signed parameter. */
static long shown(const param_t *p, uint16_t v)
{
    return p->is_signed ? (int16_t)v : v;
}

/* Manager */

void *pam_create_instance(const char *dll_path)
{
    struct stat st;
    if (!dll_path || stat(dll_path, &st) != 0 || !S_ISREG(st.st_mode))
        return NULL;
    pam_t *pam = calloc(1, sizeof *pam);
    pam->consistency = 1;
    return pam;
}

int pam_destroy_instance(pam_t *pam)
{
    if (!pam)
        return 0;
    free_desc(&pam->desc);
    free(pam);
    return 1;
}

int load_device_description(pam_t *pam, const char *buffer, int size)
{
    if (!pam || !buffer)
        return 0;
    free_desc(&pam->desc);
    pam->consistency = 1;
    return parse(&pam->desc, buffer, size);
}

int back_to_factory_settings(pam_t *pam)
{
    if (!pam)
        return 0;
    for (int i = 0; i < pam->desc.nparams; i++)
        if (pam->desc.params[i].has_default)
            pam->desc.params[i].value = pam->desc.params[i].def;
    return 1;
}

static int set_consistency(pam_t *pam, int consistency)
{
    if (!pam)
        return 0;
    pam->consistency = consistency;
    return 1;
}

int enable_consistency(pam_t *pam)
{
    return set_consistency(pam, 1);
}

int disable_consistency(pam_t *pam)
{
    return set_consistency(pam, 0);
}

/* Values */

int read_value(pam_t *pam, uint16_t *value, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    *value = p->value;
    return 1;
}

int write_value(pam_t *pam, uint16_t value, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p || p->protect)
        return 0;
    if (pam->consistency && ((p->type == NUMERICAL_TYPE && !in_range(p, value))
            || (p->type == LIST_TYPE && !is_item(p, value))
            || (p->type == MIXED_TYPE && !is_item(p, value) && !in_range(p, value))))
        return 0;
    p->value = value;
    return 1;
}

/* Description */

int get_mnemonic(pam_t *pam, uint16_t address, const char **mnemo)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    *mnemo = p->mnemo;
    return 1;
}

int get_types(pam_t *pam, int *type, int *safety, int *storage, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    *type = p->type;
    *safety = p->safety;
    *storage = p->storage;
    return 1;
}

int get_range(pam_t *pam, uint16_t *min, uint16_t *max, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    *min = p->min;
    *max = p->max;
    return 1;
}

int get_default_value(pam_t *pam, int *has_default, uint16_t *def, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    *has_default = p->has_default;
    *def = p->def;
    return 1;
}

int get_number_of_decimals(pam_t *pam, int *decimals, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    *decimals = p->decimals;
    return 1;
}

int is_signed(pam_t *pam, int *is_signed, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    *is_signed = p->is_signed;
    return 1;
}

int is_visible(pam_t *pam, int *visible, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    *visible = p->visible;
    return 1;
}

int is_protected(pam_t *pam, int *protect, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    *protect = p->protect;
    return 1;
}

int set_protection(pam_t *pam, int protect, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    p->protect = protect != 0;
    return 1;
}

int get_unit_mnemonic(pam_t *pam, uint16_t address, const char **unit)
{
    param_t *p = find(pam, address);
    if (!p)
        return 0;
    *unit = p->unit;
    return 1;
}

/* List and mixed parameters */

/* A buffer of the list parameter's values, all of them or those affected by the producer. */
static int list_values(pam_t *pam, int *count, int **values, uint16_t address, int affected_only)
{
    param_t *p = find(pam, address);
    if (!p || p->type != LIST_TYPE)
        return 0;
    *values = calloc(p->nitems + 1, sizeof **values);
    *count = 0;
    for (int i = 0; i < p->nitems; i++)
        if (!affected_only || p->items[i].affected)
            (*values)[(*count)++] = p->items[i].value;
    return 1;
}

int get_possible_list_values(pam_t *pam, int *count, int **values, uint16_t address)
{
    return list_values(pam, count, values, address, 0);
}

void release_possible_list_values(int **values)
{
    free(*values);
    *values = NULL;
}

int get_producer_affected_values(pam_t *pam, int *count, int **values, uint16_t address)
{
    return list_values(pam, count, values, address, 1);
}

void release_producer_affected_values(int **values)
{
    release_possible_list_values(values);
}

int get_one_list_mnemonic(pam_t *pam, int index, uint16_t address, const char **mnemo)
{
    item_t *it = item(pam, address, LIST_TYPE, index);
    if (!it)
        return 0;
    *mnemo = it->mnemo;
    return 1;
}

int get_number_of_mixed_mnemonics(pam_t *pam, int *count, uint16_t address)
{
    param_t *p = find(pam, address);
    if (!p || p->type != MIXED_TYPE)
        return 0;
    *count = p->nitems;
    return 1;
}

int get_one_mixed_specific_value(pam_t *pam, uint16_t *value, int index, uint16_t address, const char **mnemo)
{
    item_t *it = item(pam, address, MIXED_TYPE, index);
    if (!it)
        return 0;
    *value = it->value;
    *mnemo = it->mnemo;
    return 1;
}

/* UMAS mailbox */

mailbox_t *get_umas_mailbox(pam_t *pam)
{
    mailbox_t *mb = pam ? calloc(1, sizeof *mb) : NULL;
    if (mb)
        mb->pam = pam;
    return mb;
}

int release_umas_mailbox(pam_t *pam, mailbox_t *mb)
{
    if (!mb || mb->pam != pam)
        return 0;
    free(mb->buffer);
    free(mb);
    return 1;
}

int set_file_identifiers(mailbox_t *mb, uint8_t type, uint8_t sub_type, uint8_t version, uint8_t sub_version)
{
    if (!mb)
        return 0;
    memcpy(mb->identifiers, (uint8_t[]) { type, sub_type, version, sub_version }, 4);
    return 1;
}

int set_file_size(mailbox_t *mb, uint16_t size)
{
    if (!mb)
        return 0;
    free(mb->buffer);
    mb->buffer = calloc(size + 1, 1);
    mb->size = size;
    return 1;
}

uint16_t get_file_size(mailbox_t *mb)
{
    return mb ? mb->size : 0;
}

char *get_file_buffer(mailbox_t *mb)
{
    return mb ? mb->buffer : NULL;
}

/* The product creates its PAM file: the manager's description as PAM text. */
int upload_file(mailbox_t *mb, int *recreated)
{
    char *text = NULL;
    size_t size = 0;
    if (!mb)
        return 0;
    FILE *f = open_memstream(&text, &size);
    desc_t *d = &mb->pam->desc;
    for (int i = 0; i < d->nparams; i++)
    {
        param_t *p = &d->params[i];
        fprintf(f, "P %u %s %d %d %d %d %ld %ld ", p->address, p->mnemo, p->type, p->safety, p->storage,
            p->is_signed, shown(p, p->min), shown(p, p->max));
        if (p->has_default)
            fprintf(f, "%ld", shown(p, p->def));
        else
            fputc('-', f);
        fprintf(f, " %d %s %d %d", p->decimals, *p->unit ? p->unit : "-", p->visible, p->protect);
        for (int j = 0; j < p->nitems; j++)
            fprintf(f, " %ld=%s%s", shown(p, p->items[j].value), p->items[j].mnemo, p->items[j].affected ? "*" : "");
        fputc('\n', f);
    }
    for (int kind = 0; kind < 2; kind++)
    {
        group_t *groups = kind ? d->functions : d->families;
        for (int i = 0; i < (kind ? d->nfunctions : d->nfamilies); i++)
        {
            fprintf(f, "%s %u", kind ? "A" : "F", groups[i].id);
            if (kind)
                fprintf(f, " %s", groups[i].name);
            for (int j = 0; j < groups[i].count; j++)
                fprintf(f, " %u", groups[i].addresses[j]);
            fputc('\n', f);
        }
    }
    fclose(f);
    if (size > UINT16_MAX)
    {
        free(text);
        return 0;
    }
    free(mb->buffer);
    mb->buffer = text;
    mb->size = size;
    *recreated = 1;
    return 1;
}

/* The file of another product: replaces the description when it loads. */
int download_file(mailbox_t *mb, int *analysed)
{
    desc_t d;
    *analysed = mb && mb->buffer && parse(&d, mb->buffer, mb->size);
    if (!*analysed)
        return 0;
    free_desc(&mb->pam->desc);
    mb->pam->desc = d;
    return 1;
}

/* Dictionary: the handles point into the manager's description. */

desc_t *get_dictionary(pam_t *pam)
{
    return pam ? &pam->desc : NULL;
}

int release_dictionary(pam_t *pam, desc_t *dico)
{
    return pam && dico == &pam->desc;
}

uint8_t get_number_of_blocks(desc_t *dico)
{
    return dico->nblocks;
}

block_t *get_a_block(desc_t *dico, uint8_t index)
{
    return index < dico->nblocks ? &dico->blocks[index] : NULL;
}

int release_block(desc_t *dico, block_t *block)
{
    return block >= dico->blocks && block < dico->blocks + dico->nblocks;
}

uint16_t get_first_parameter_logical_address(block_t *block)
{
    return block->first;
}

uint8_t get_DB_number_of_parameters(block_t *block)
{
    return block->count;
}

int get_number_of_families(desc_t *dico)
{
    return dico->nfamilies;
}

group_t *get_family(desc_t *dico, int index)
{
    return index >= 0 && index < dico->nfamilies ? &dico->families[index] : NULL;
}

int release_family(desc_t *dico, group_t *family)
{
    return family >= dico->families && family < dico->families + dico->nfamilies;
}

uint16_t get_FAM_identifier(group_t *family)
{
    return family->id;
}

int get_FAM_number_of_parameters(group_t *family)
{
    return family->count;
}

int get_FAM_parameter_address_by_index(group_t *family, uint16_t *address, int index)
{
    if (index < 0 || index >= family->count)
        return 0;
    *address = family->addresses[index];
    return 1;
}

int get_number_of_applicative_functions(desc_t *dico)
{
    return dico->nfunctions;
}

group_t *get_DIC_applicative_function(desc_t *dico, int index)
{
    return index >= 0 && index < dico->nfunctions ? &dico->functions[index] : NULL;
}

int release_DIC_applicative_function(desc_t *dico, group_t *function)
{
    return function >= dico->functions && function < dico->functions + dico->nfunctions;
}

uint16_t get_APF_identifier(group_t *function)
{
    return function->id;
}

int get_APF_number_of_parameters(group_t *function)
{
    return function->count;
}

int get_APF_parameter_address_by_index(group_t *function, uint16_t *address, int index)
{
    return get_FAM_parameter_address_by_index(function, address, index);
}

int get_name(group_t *function, const char **name)
{
    *name = function->name;
    return 1;
}
