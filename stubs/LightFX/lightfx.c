/* Stand-in for the lighting device SDK's native library (LightFX.dll): simulated devices whose light colours live in memory. */
#include <stdlib.h>
#include <string.h>

#define LFX_SUCCESS 0
#define LFX_FAILURE 1
#define LFX_ERROR_NOINIT 2
#define LFX_ERROR_NODEVS 3
#define LFX_ERROR_NOLIGHTS 4
#define LFX_ERROR_BUFFSIZE 5

#define LFX_DEVTYPE_DESKTOP 0x02
#define LFX_ALL 0x07FFFFFFu
#define MAX_DEVICES 4
#define NUM_LIGHTS 4

typedef struct { unsigned char red, green, blue, brightness; } LFX_COLOR;

/* Lights of each simulated device: left, centre and right at the front, one at the rear. */
static const unsigned int LIGHT_LOCATIONS[NUM_LIGHTS] = { 0x00000001u, 0x00000002u, 0x00000004u, 0x00080000u };
static const char *LIGHT_NAMES[NUM_LIGHTS] = { "Front Left", "Front Center", "Front Right", "Rear Center" };

static int initialized = 0;
static unsigned int num_devices = 0;
static LFX_COLOR colours[MAX_DEVICES][NUM_LIGHTS];

static int check_init(void)
{
	if (!initialized) return LFX_ERROR_NOINIT;
	return num_devices == 0 ? LFX_ERROR_NODEVS : LFX_SUCCESS;
}

static int copy_text(const char *text, char *buffer, int size)
{
	if (buffer == NULL || size <= 0 || (size_t)size <= strlen(text)) return LFX_ERROR_BUFFSIZE;
	strcpy(buffer, text);
	return LFX_SUCCESS;
}

/* LIGHTFX_DEVICES (read here) sets the number of simulated devices; 0 simulates a machine without one. */
int LFX_Initialize(void)
{
	const char *env = getenv("LIGHTFX_DEVICES");
	num_devices = env != NULL ? (unsigned int)atoi(env) : 1;
	if (num_devices > MAX_DEVICES) num_devices = MAX_DEVICES;
	initialized = 1;
	return num_devices == 0 ? LFX_ERROR_NODEVS : LFX_SUCCESS;
}

int LFX_Release(void)
{
	initialized = 0;
	num_devices = 0;
	return LFX_SUCCESS;
}

/* Turns every light off. */
int LFX_Reset(void)
{
	int r = check_init();
	if (r == LFX_SUCCESS) memset(colours, 0, sizeof(colours));
	return r;
}

/* The colours are shown as soon as they are set, so updating only checks the state. */
int LFX_Update(void)
{
	return check_init();
}

int LFX_UpdateDefault(void)
{
	return LFX_Update();
}

int LFX_Light(unsigned int location_mask, unsigned int colour)
{
	int r = check_init();
	unsigned int d, l;
	LFX_COLOR c;
	if (r != LFX_SUCCESS) return r;
	c.brightness = (unsigned char)(colour >> 24);
	c.red = (unsigned char)(colour >> 16);
	c.green = (unsigned char)(colour >> 8);
	c.blue = (unsigned char)colour;
	for (d = 0; d < num_devices; d++)
		for (l = 0; l < NUM_LIGHTS; l++)
			if (LIGHT_LOCATIONS[l] & location_mask & LFX_ALL) colours[d][l] = c;
	return LFX_SUCCESS;
}

int LFX_GetNumDevices(unsigned int *count)
{
	int r = check_init();
	if (count == NULL) return LFX_FAILURE;
	*count = r == LFX_SUCCESS ? num_devices : 0;
	return r;
}

int LFX_GetDeviceDescription(unsigned int dev, char *desc, int size, unsigned int *type)
{
	int r = check_init();
	if (r != LFX_SUCCESS) return r;
	if (dev >= num_devices) return LFX_FAILURE;
	if (type != NULL) *type = LFX_DEVTYPE_DESKTOP;
	return copy_text("Simulated LightFX Desktop", desc, size);
}

int LFX_GetNumLights(unsigned int dev, unsigned int *count)
{
	int r = check_init();
	if (r != LFX_SUCCESS) return r;
	if (dev >= num_devices || count == NULL) return LFX_FAILURE;
	*count = NUM_LIGHTS;
	return LFX_SUCCESS;
}

int LFX_GetLightDescription(unsigned int dev, unsigned int light, char *desc, int size)
{
	int r = check_init();
	if (r != LFX_SUCCESS) return r;
	if (dev >= num_devices || light >= NUM_LIGHTS) return LFX_FAILURE;
	return copy_text(LIGHT_NAMES[light], desc, size);
}

int LFX_GetLightLocation(unsigned int dev, unsigned int light, unsigned int *location)
{
	int r = check_init();
	if (r != LFX_SUCCESS) return r;
	if (dev >= num_devices || light >= NUM_LIGHTS || location == NULL) return LFX_FAILURE;
	*location = LIGHT_LOCATIONS[light];
	return LFX_SUCCESS;
}

int LFX_GetLightColor(unsigned int dev, unsigned int light, LFX_COLOR *colour)
{
	int r = check_init();
	if (r != LFX_SUCCESS) return r;
	if (dev >= num_devices || light >= NUM_LIGHTS || colour == NULL) return LFX_FAILURE;
	*colour = colours[dev][light];
	return LFX_SUCCESS;
}

int LFX_SetLightColor(unsigned int dev, unsigned int light, const LFX_COLOR *colour)
{
	int r = check_init();
	if (r != LFX_SUCCESS) return r;
	if (dev >= num_devices || light >= NUM_LIGHTS || colour == NULL) return LFX_FAILURE;
	colours[dev][light] = *colour;
	return LFX_SUCCESS;
}
