/*
 * winapi.c - Linux/Mono 用の kernel32.dll と gdi32.dll の代わり (stand-in)
 *
 * ビューア (src/TallaVo) が DllImport で呼ぶ Windows API のうち、実際に呼ばれるものだけを実装する。
 *   kernel32: GlobalMemoryStatus (/proc/meminfo, sysinfo から), QueryPerformanceCounter/Frequency
 *             (CLOCK_MONOTONIC のナノ秒, 周波数 1e9)
 *   gdi32:    CreateCompatibleDC, CreateCompatibleBitmap, CreateDIBSection, SelectObject,
 *             SetStretchBltMode, StretchBlt, BitBlt, DeleteObject, DeleteDC
 *             描画は libgdiplus (Mono の System.Drawing の下回り) に渡す。
 *
 * HDC の扱い: Mono の Graphics.GetHdc() は libgdiplus の GpGraphics そのものを返し、
 * Graphics.FromHdc(h) は h を GpGraphics として扱う。そこでメモリ DC は、自前の隠しビットマップ
 * (元の hdc の表示範囲の大きさ) に描く本物の GpGraphics とし、選択中のオブジェクト等は表で覚える。
 * DIB セクションのビットは 32 ビット (上位バイトは無視) で、libgdiplus には stride = 幅*4 の
 * 24bppRGB として渡す (32bppRGB では上位バイトがアルファとして読まれ透明になるため)。
 * 対応は SRCCOPY のみ。SetStretchBltMode は記録だけ (libgdiplus は補間モードを見ない)。
 *
 * ビューアの TallaVo.exe.config の dllmap で gdi32.dll と kernel32.dll をこの 1 つの .so に割り当てる。
 * ビルド: gcc -shared -fPIC -O2 -Wl,-Bsymbolic -o stubs/libwinapi.so stubs/winapi.c -lgdiplus
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/sysinfo.h>
#include <time.h>

/* libgdiplus の flat API (必要なものだけ手で宣言) */
typedef int GpStatus;
typedef void GpGraphics;
typedef void GpImage;
typedef struct { int X, Y, Width, Height; } GpRect;
#define PixelFormat24bppRGB 0x00021808
#define UnitPixel 2
extern GpStatus GdipCreateBitmapFromScan0(int w, int h, int stride, int format, void *scan0, GpImage **bitmap);
extern GpStatus GdipGetImageGraphicsContext(GpImage *image, GpGraphics **graphics);
extern GpStatus GdipDisposeImage(GpImage *image);
extern GpStatus GdipGetDC(GpGraphics *graphics, void **hdc);
extern GpStatus GdipReleaseDC(GpGraphics *graphics, void *hdc);
extern GpStatus GdipDeleteGraphics(GpGraphics *graphics);
extern GpStatus GdipGetVisibleClipBoundsI(GpGraphics *graphics, GpRect *rect);
extern GpStatus GdipDrawImageRectRect(GpGraphics *graphics, GpImage *image, float dx, float dy, float dw, float dh,
	float sx, float sy, float sw, float sh, int unit, void *attr, void *callback, void *data);
extern GpStatus GdipFlush(GpGraphics *graphics, int intention);

/* ---------------------------------------------------------------- kernel32 */

/* Windows の MEMORYSTATUS と同じ並び (DWORD 2 個, SIZE_T 6 個) */
typedef struct {
	uint32_t dwLength, dwMemoryLoad;
	size_t dwTotalPhys, dwAvailPhys, dwTotalPageFile, dwAvailPageFile, dwTotalVirtual, dwAvailVirtual;
} MEMORYSTATUS;

static size_t cap(unsigned long long v) { return v > SIZE_MAX ? SIZE_MAX : (size_t)v; }

/* /proc の "Name:   123 kB" 形式の値をバイトで返す。無ければ -1 */
static long long proc_kb(const char *file, const char *name)
{
	char line[256];
	long long v = -1;
	size_t n = strlen(name);
	FILE *f = fopen(file, "r");
	if (!f) return -1;
	while (fgets(line, sizeof line, f))
		if (strncmp(line, name, n) == 0 && line[n] == ':') { v = atoll(line + n + 1) * 1024; break; }
	fclose(f);
	return v;
}

void GlobalMemoryStatus(MEMORYSTATUS *m)
{
	struct sysinfo si;
	unsigned long long unit, total, avail, vm;
	if (!m || sysinfo(&si) != 0) return;
	unit = si.mem_unit ? si.mem_unit : 1;
	total = si.totalram * unit;
	avail = proc_kb("/proc/meminfo", "MemAvailable");
	if ((long long)avail < 0) avail = (si.freeram + si.bufferram) * unit;
	vm = proc_kb("/proc/self/status", "VmSize");
	m->dwLength = sizeof *m;
	m->dwMemoryLoad = total ? (uint32_t)(100 - avail * 100 / total) : 0;
	m->dwTotalPhys = cap(total);
	m->dwAvailPhys = cap(avail);
	m->dwTotalPageFile = cap(total + si.totalswap * unit);
	m->dwAvailPageFile = cap(avail + si.freeswap * unit);
	/* x86-64 のユーザ空間 128 TB (いずれも上限で頭打ち) */
	m->dwTotalVirtual = cap(1ULL << 47);
	m->dwAvailVirtual = cap((1ULL << 47) - ((long long)vm > 0 ? vm : 0));
}

int QueryPerformanceCounter(long long *x)
{
	struct timespec t;
	if (!x || clock_gettime(CLOCK_MONOTONIC, &t) != 0) return 0;
	*x = (long long)t.tv_sec * 1000000000LL + t.tv_nsec;
	return 1;
}

int QueryPerformanceFrequency(long long *x)
{
	if (!x) return 0;
	*x = 1000000000LL;
	return 1;
}

/* ---------------------------------------------------------------- gdi32 */

#define SRCCOPY 0x00CC0020

typedef struct Obj {		/* HBITMAP */
	int w, h;
	void *bits;		/* DIB セクションのビット (DDB と既定ビットマップは NULL) */
	GpImage *bmp;		/* bits を包む libgdiplus ビットマップ */
	struct Obj *next;
} Obj;

typedef struct Dc {		/* メモリ DC。HDC は g (本物の GpGraphics) */
	GpGraphics *g;
	GpImage *bmp;		/* g が描く隠しビットマップ */
	void *bits;
	int w, h;
	Obj *sel;		/* 選択中のビットマップ */
	int stretchMode;
	struct Dc *next;
} Dc;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;	/* ファイナライザのスレッドからも呼ばれる */
static Obj *objs;
static Dc *dcs;
static Obj stockBitmap = { 1, 1 };	/* 新しい DC に最初から選択されている 1x1 のビットマップ */

static Dc *findDc(void *h)
{
	Dc *d;
	for (d = dcs; d && h; d = d->next) if (d->g == h) return d;
	return NULL;
}

static Obj *findObj(void *h)
{
	Obj *o;
	if (h == &stockBitmap) return &stockBitmap;
	for (o = objs; o && h; o = o->next) if (o == h) return o;
	return NULL;
}

/* 32 ビットのビットを 24bppRGB (stride = 幅*4) の libgdiplus ビットマップで包む */
static void *newBits(int w, int h, GpImage **bmp)
{
	void *bits = calloc((size_t)w * h, 4);
	if (bits && GdipCreateBitmapFromScan0(w, h, w * 4, PixelFormat24bppRGB, bits, bmp) != 0) {
		free(bits);
		bits = NULL;
	}
	return bits;
}

/* hdc の GpGraphics を使える状態にする。ほかから来た hdc (Graphics.GetHdc で使用中のもの) は
   libgdiplus が描画を断るので、closeHdc までの間だけ使用中を解く */
static GpGraphics *openHdc(void *hdc, int *released)
{
	Dc *d = findDc(hdc);
	*released = !d && hdc && GdipReleaseDC(hdc, hdc) == 0;
	return d ? d->g : hdc;
}

static void closeHdc(void *hdc, int released)
{
	void *h;
	if (released) GdipGetDC(hdc, &h);
}

void *CreateCompatibleDC(void *hdc)
{
	Dc *d;
	GpRect r = { 0, 0, 1, 1 };
	int released;
	pthread_mutex_lock(&lock);
	if (hdc) {
		/* 元の hdc の表示範囲の大きさ */
		if (GdipGetVisibleClipBoundsI(openHdc(hdc, &released), &r) != 0 || r.Width <= 0 || r.Height <= 0)
			r.Width = r.Height = 1;
		closeHdc(hdc, released);
	}
	d = calloc(1, sizeof *d);
	if (d) {
		d->w = r.Width;
		d->h = r.Height;
		d->sel = &stockBitmap;
		d->stretchMode = 1;	/* BLACKONWHITE */
		d->bits = newBits(d->w, d->h, &d->bmp);
		if (!d->bits || GdipGetImageGraphicsContext(d->bmp, &d->g) != 0) {
			if (d->bits) { GdipDisposeImage(d->bmp); free(d->bits); }
			free(d);
			d = NULL;
		} else {
			d->next = dcs;
			dcs = d;
		}
	}
	pthread_mutex_unlock(&lock);
	return d ? d->g : NULL;
}

static void *addObj(Obj *o)
{
	pthread_mutex_lock(&lock);
	o->next = objs;
	objs = o;
	pthread_mutex_unlock(&lock);
	return o;
}

void *CreateCompatibleBitmap(void *hdc, int w, int h)
{
	Obj *o;
	if (w <= 0 || h <= 0 || !(o = calloc(1, sizeof *o))) return NULL;
	o->w = w;
	o->h = h;
	return addObj(o);
}

/* BITMAPINFOHEADER の先頭部分 */
typedef struct { int32_t biSize, biWidth, biHeight; int16_t biPlanes, biBitCount; int32_t biCompression; } BIH;

/* 32 ビット, 上から下 (biHeight < 0) の DIB のみ (ビューアが作るもの) */
void *CreateDIBSection(void *hdc, const BIH *bi, unsigned usage, void **ppvBits, void *hSection, unsigned offset)
{
	Obj *o;
	if (ppvBits) *ppvBits = NULL;
	if (!bi || !ppvBits || bi->biBitCount != 32 || bi->biCompression != 0 || bi->biWidth <= 0 || bi->biHeight >= 0)
		return NULL;
	if (!(o = calloc(1, sizeof *o))) return NULL;
	o->w = bi->biWidth;
	o->h = -bi->biHeight;
	if (!(o->bits = newBits(o->w, o->h, &o->bmp))) { free(o); return NULL; }
	*ppvBits = o->bits;
	return addObj(o);
}

void *SelectObject(void *hdc, void *h)
{
	void *old = NULL;
	Dc *d;
	Obj *o;
	pthread_mutex_lock(&lock);
	d = findDc(hdc);
	o = findObj(h);
	if (d && o) {
		old = d->sel;
		d->sel = o;
	}
	pthread_mutex_unlock(&lock);
	return old;
}

int SetStretchBltMode(void *hdc, int mode)
{
	int old = 0;
	Dc *d;
	pthread_mutex_lock(&lock);
	if ((d = findDc(hdc)) && mode >= 1 && mode <= 4) {
		old = d->stretchMode;
		d->stretchMode = mode;
	}
	pthread_mutex_unlock(&lock);
	return old;
}

int StretchBlt(void *hdcDest, int xd, int yd, int wd, int hd, void *hdcSrc, int xs, int ys, int ws, int hs, unsigned rop)
{
	int ok = 0, released;
	float fws = ws, fhs = hs;
	Dc *src;
	pthread_mutex_lock(&lock);
	src = findDc(hdcSrc);
	if (src && hdcDest && rop == SRCCOPY) {
		GpGraphics *g = openHdc(hdcDest, &released);
		/* 選択中の DIB があればそれを、なければ DC 自身の描画面を写す */
		GpImage *img = src->sel && src->sel->bmp ? src->sel->bmp : src->bmp;
		/* libgdiplus 6.1 は縦横とも大きさが変わるときしか拡大縮小しないので、片方だけのときは少しずらす */
		if ((ws == wd) != (hs == hd)) {
			if (ws == wd) fws += 0.01f;
			else fhs += 0.01f;
		}
		ok = GdipDrawImageRectRect(g, img, xd, yd, wd, hd, xs, ys, fws, fhs, UnitPixel, NULL, NULL, NULL) == 0;
		GdipFlush(g, 0);
		closeHdc(hdcDest, released);
	}
	pthread_mutex_unlock(&lock);
	return ok;
}

int BitBlt(void *hdcDest, int x, int y, int w, int h, void *hdcSrc, int xs, int ys, unsigned rop)
{
	return StretchBlt(hdcDest, x, y, w, h, hdcSrc, xs, ys, w, h, rop);
}

int DeleteObject(void *h)
{
	int ok = 0;
	Obj **p, *o;
	Dc *d;
	pthread_mutex_lock(&lock);
	if (h == &stockBitmap) ok = 1;	/* 既定のオブジェクトは消さない */
	for (p = &objs; !ok && h && (o = *p); p = &o->next) {
		if (o != h) continue;
		for (d = dcs; d && d->sel != o; d = d->next) ;
		if (!d) {	/* DC に選択中のものは消せない */
			*p = o->next;
			if (o->bmp) GdipDisposeImage(o->bmp);
			free(o->bits);
			free(o);
			ok = 1;
		}
		break;
	}
	pthread_mutex_unlock(&lock);
	return ok;
}

int DeleteDC(void *hdc)
{
	int ok = 0;
	Dc **p, *d;
	pthread_mutex_lock(&lock);
	for (p = &dcs; hdc && (d = *p); p = &d->next) {
		if (d->g != hdc) continue;
		*p = d->next;
		GdipDeleteGraphics(d->g);
		GdipDisposeImage(d->bmp);
		free(d->bits);
		free(d);
		ok = 1;
		break;
	}
	pthread_mutex_unlock(&lock);
	return ok;
}
