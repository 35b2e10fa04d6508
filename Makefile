MCS = mcs -sdk:4.8 -r:System.Windows.Forms.dll

all: build/EncryptClass.dll build/EncryptClass.dll.config build/libwin32.so build/encrypt.dll build/Example.exe

build/EncryptClass.dll: src/Encrypt.cs | build
	$(MCS) -target:library -out:$@ $<

build/EncryptClass.dll.config: stubs/EncryptClass.dll.config | build
	cp $< $@

build/libwin32.so: stubs/win32.c | build
	gcc -shared -fPIC -Wl,-rpath,'$$ORIGIN' -o $@ $< -ldl

build/encrypt.dll: stubs/encrypt.c | build
	gcc -shared -fPIC -o $@ $< -lcrypto -lpthread

build:
	mkdir -p build

build/%.exe: */%.cs build/EncryptClass.dll
	$(MCS) -r:build/EncryptClass.dll -out:$@ $<

test: all build/Tests.exe
	xvfb-run -a mono build/Tests.exe

clean:
	rm -rf build

.PHONY: all test clean
